// The example page served by example/start.sh: the month's div, its init script and the four
// embedded scripts, each served by WebResource.axd.
const test = require('node:test');
const assert = require('node:assert');

const base = process.env.BASE_URL || 'http://127.0.0.1:8080';

test('the example page holds the month and its scripts', async () => {
  const html = await (await fetch(base + '/Default.aspx')).text();
  assert.match(html, /<div id="DayPilotMonth1">/);
  assert.match(html, /new DayPilot\.Month\(/);
  const urls = [...html.matchAll(/<script src="(\/WebResource\.axd[^"]+)"/g)].map(m => m[1].replace(/&amp;/g, '&'));
  // WebForm.js for the callbacks, then Common.js, Month.js, Menu.js and Bubble.js.
  assert.strictEqual(urls.length, 5);
  const bodies = await Promise.all(urls.map(async u => {
    const r = await fetch(base + u);
    assert.strictEqual(r.status, 200);
    return r.text();
  }));
  for (const name of ['Month', 'Menu', 'Bubble']) {
    assert.ok(bodies.some(b => b.includes('DayPilot.' + name + ' = function')), name + '.js is served');
  }
});
