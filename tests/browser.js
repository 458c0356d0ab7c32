// Browser test: the example page, served as example/run serves it, used in headless Chromium.
const { chromium } = require('playwright-core');
const assert = require('assert');
const base = process.argv[2];

(async () => {
  const browser = await chromium.launch({
    executablePath: '/usr/bin/chromium',
    args: ['--headless', '--no-sandbox', '--disable-gpu', '--disable-quic', '--no-first-run',
      '--disable-background-networking', '--disable-component-update', '--disable-sync'],
  });
  const page = await browser.newPage();
  const errors = [];
  page.on('pageerror', e => errors.push(e.message));
  page.on('console', m => { if (m.type() === 'error') errors.push(m.text()); });
  const clicked = () => page.textContent('#Clicked');
  async function postsBack(action, expected) {
    await Promise.all([page.waitForNavigation(), action()]);
    assert.strictEqual(await clicked(), expected);
  }
  await page.goto(base);

  // ToolBar: 下拉菜单与嵌套下拉菜单，各层的项回发
  await page.click('text=Edit');
  assert(await page.isVisible('#Bar_MenuList1'));
  await page.hover('text=More');
  assert(await page.isVisible('#Bar_MenuList2'));
  await postsBack(() => page.click('text=Paste special'), 'paste: Paste special');
  await page.click('text=Edit');
  await postsBack(() => page.click('text=Copy'), 'copy: Copy');
  await postsBack(() => page.click('text=New'), 'new: New');
  await page.click('text=Locked');
  await page.waitForTimeout(500);
  assert.strictEqual(await clicked(), 'new: New');

  // MSMenu: 顶层项与下拉菜单中的项回发（菜单来自视图状态）
  await postsBack(() => page.click('text=About'), 'about: About');
  await page.click('text=File');
  assert(await page.isVisible('#DataMenu_MenuList1'));
  await postsBack(() => page.click('text=Close'), 'close: Close');

  // 上下文菜单：右击显示于鼠标处，点击别处隐藏，其项回发
  assert(!(await page.isVisible('#PopMenu')));
  const area = await page.locator('#area').boundingBox();
  await page.mouse.click(area.x + 40, area.y + 30, { button: 'right' });
  const box = await page.locator('#PopMenu').boundingBox();
  assert(box && Math.abs(box.x - area.x - 40) < 2 && Math.abs(box.y - area.y - 30) < 2);
  await page.mouse.click(area.x + 200, area.y + 200);
  assert(!(await page.isVisible('#PopMenu')));
  await page.mouse.click(area.x + 40, area.y + 30, { button: 'right' });
  await postsBack(() => page.click('text=Cut'), 'cut: Cut');

  // 快捷键：工具栏与 MSMenu 的项如同被点击；其他键与被拒的 F13 无作用
  await postsBack(() => page.keyboard.press('Alt+Shift+F5'), 'refresh: Refresh');
  await postsBack(() => page.keyboard.press('Control+O'), 'open: Open');
  assert(!(await page.content()).includes('e.keyCode==124'));
  for (const key of ['o', 'Alt+F5', 'Control+Shift+O'])
    await page.keyboard.press(key);
  await page.waitForTimeout(500);
  assert.strictEqual(await clicked(), 'open: Open');

  // Url 项转到其网址
  await Promise.all([page.waitForNavigation(), page.click('text=Home')]);
  assert(page.url().endsWith('Default.aspx?from=home'));

  assert.deepStrictEqual(errors, []);
  await browser.close();
  console.log('browser test passed');
})().catch(e => { console.error(e); process.exit(1); });
