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

// 点击工具栏：点在下拉菜单以外时已由 toolbarmenu2.js 的 mousedown 关闭下拉菜单，此处无需再做
function ToolBar_DoClick(toolbar, group)
{
}

// Internet Explorer 的 fireEvent
if (!HTMLElement.prototype.fireEvent)
	HTMLElement.prototype.fireEvent = function (name)
	{
		return this.dispatchEvent(new MouseEvent(name.replace(/^on/, ''), { bubbles: true, cancelable: true }));
	};
