// Drives the example page in headless Chromium: dragging an event to the next week reaches the
// server's EventMove handler by callback, and the month redraws with the moved event.
// Needs the example site running (started by .ci/run; BASE_URL points at it) and Debian's chromium.
const { test } = require('node:test');
const assert = require('node:assert');
const { chromium } = require('playwright-core');

const base = process.env.BASE_URL || 'http://127.0.0.1:8080';

test('moving an event by drag and drop reaches EventMove and redraws', async () => {
    let browser;
    try {
        browser = await chromium.launch({
            executablePath: '/usr/bin/chromium',
            args: ['--headless', '--no-sandbox', '--disable-gpu', '--disable-background-networking', '--disable-component-update', '--disable-sync', '--no-first-run']
        });
        const page = await browser.newPage({ viewport: { width: 1100, height: 900 } });
        await page.goto(base + '/Default.aspx');

        const find = () => page.evaluateHandle(() => DayPilotMonth1.parts.find(e => e.text() === 'Dentist').div);
        const before = await page.evaluate(() => DayPilotMonth1.parts.find(e => e.text() === 'Dentist').start());
        const box = await (await find()).boundingBox();
        const row = await page.evaluate(() => DayPilotMonth1.rows[DayPilotMonth1.parts.find(e => e.text() === 'Dentist').part.row].height);

        await page.mouse.move(box.x + box.width / 2, box.y + box.height / 2);
        await page.mouse.down();
        await page.mouse.move(box.x + box.width / 2, box.y + row / 2, { steps: 3 });
        await page.mouse.move(box.x + box.width / 2, box.y + row + 5, { steps: 3 });
        await page.mouse.up();

        await page.waitForFunction(() => /Moved: Dentist/.test(document.getElementById('DayPilotMonth1').textContent));
        const after = await page.evaluate(() => DayPilotMonth1.parts.find(e => e.text() === 'Dentist').start());
        const week = new Date(Date.parse(before + 'Z') + 7 * 24 * 3600 * 1000).toISOString().slice(0, 19);
        assert.strictEqual(after, week);
    } finally {
        if (browser) await browser.close();
    }
});
