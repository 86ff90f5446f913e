// The example page in headless Chromium: the event menu's three item kinds, the selection menu's
// CallBack item, and the bubble (the server's RenderEventBubble HTML, or an event's StaticBubbleHTML).
// Needs the example site running (started by .ci/run; BASE_URL points at it) and Debian's chromium.
const { test } = require('node:test');
const assert = require('node:assert');
const { chromium } = require('playwright-core');

const base = process.env.BASE_URL || 'http://127.0.0.1:8080';

async function withPage(run) {
    const browser = await chromium.launch({
        executablePath: '/usr/bin/chromium',
        args: ['--headless', '--no-sandbox', '--disable-gpu', '--disable-background-networking', '--disable-component-update', '--disable-sync', '--no-first-run']
    });
    try {
        const page = await browser.newPage({ viewport: { width: 1100, height: 900 } });
        await page.goto(base + '/Default.aspx');
        await run(page);
    } finally {
        await browser.close();
    }
}

// the middle of the last drawn part of the event with this text
async function point(page, text) {
    const div = await page.evaluateHandle(t => DayPilotMonth1.parts.filter(e => e.text() === t).pop().div, text);
    const b = await div.boundingBox();
    return [b.x + 5, b.y + b.height / 2];
}

const count = (page, text) => page.evaluate(t => DayPilotMonth1.parts.filter(e => e.text() === t).length, text);

test('the event and selection menus run their items', async () => {
    await withPage(async page => {
        const created = await count(page, 'Created from the menu');
        const box = await (await page.$('#DayPilotMonth1')).boundingBox();
        await page.mouse.click(box.x + box.width - 20, box.y + box.height - 8, { button: 'right' });
        await page.click('text=Create an event here');
        await page.waitForFunction(n => DayPilotMonth1.parts.filter(e => e.text() === 'Created from the menu').length === n, created + 1);

        await page.mouse.click(...await point(page, 'Created from the menu'), { button: 'right' });
        await page.click('text=Delete');
        await page.waitForFunction(n => DayPilotMonth1.parts.filter(e => e.text() === 'Created from the menu').length === n, created);

        let message;
        page.once('dialog', d => { message = d.message(); d.dismiss(); });
        await page.mouse.click(...await point(page, 'Conference'), { button: 'right' });
        await page.click('text=Show the value');
        assert.strictEqual(message, 'Event 2: Conference');

        await page.mouse.click(...await point(page, 'Conference'), { button: 'right' });
        await Promise.all([page.waitForNavigation(), page.click('text=Mark done (PostBack)')]);
        assert.strictEqual(await page.evaluate(() => DayPilotMonth1.parts.find(e => e.text() === 'Conference').data.Tag[0]), '#C0C0C0');
    });
});

test('resting on an event shows its bubble', async () => {
    await withPage(async page => {
        const bubble = () => page.evaluate(() => Bubble1.div && Bubble1.div.innerHTML);
        await page.mouse.move(...await point(page, 'Conference'));
        await page.waitForFunction(() => Bubble1.div && /Id: 2/.test(Bubble1.div.innerHTML));
        assert.match(await bubble(), /^<b>Conference<\/b>/);

        await page.mouse.move(1, 1);
        await page.waitForFunction(() => !Bubble1.div);
        await page.mouse.move(...await point(page, 'Dentist'));
        await page.waitForFunction(() => Bubble1.div);
        assert.strictEqual(await bubble(), '<b>Dentist</b><br>Bring the insurance card.');
    });
});
