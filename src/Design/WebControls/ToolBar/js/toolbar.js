// ToolBar: 菜单项的样式切换与点击
// 切换菜单项的样式，有图标时同时切换图标
function toggle(itemId, cssClass, imageId, imageSrc)
{
	document.getElementById(itemId).className = cssClass;
	if (imageId)
		document.getElementById(imageId).src = imageSrc;
}

// 点击菜单项：有postback属性则回发，否则转到href
function ToolBarMenuItem_click(item)
{
	var postback = item.getAttribute('postback');
	var href = item.getAttribute('href');
	if (postback)
		new Function(postback)();
	else if (href)
		window.location.href = href;
}

// 点击工具栏：点在下拉菜单的所属项以外时，关闭打开的下拉菜单
function ToolBar_DoClick(toolbar, group)
{
	var open = ToolBar_lists[0];
	if (open && !open.item.contains(window.event.target))
		ToolBar_closeLists(0);
}

// Internet Explorer 的 fireEvent
if (!HTMLElement.prototype.fireEvent)
	HTMLElement.prototype.fireEvent = function (name)
	{
		return this.dispatchEvent(new MouseEvent(name.replace(/^on/, ''), { bubbles: true, cancelable: true }));
	};
