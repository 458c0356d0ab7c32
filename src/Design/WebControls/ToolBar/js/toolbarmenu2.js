// 点击下拉菜单以外的地方时关闭下拉菜单
if (!window.ToolBar_closeOnClick)
{
	window.ToolBar_closeOnClick = true;
	document.addEventListener('mousedown', function (e)
	{
		for (var level = 0; level < ToolBar_lists.length; level++)
			if (ToolBar_lists[level].list.contains(e.target) || ToolBar_lists[level].item.contains(e.target))
				return;
		MSMenu_closeAllSubMenuGroup();
	});
}
