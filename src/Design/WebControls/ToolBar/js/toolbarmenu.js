// ToolBar 与 MSMenu 的下拉菜单
// 打开的下拉菜单，由外到内：{list: 菜单表, item: 所属的菜单项}
var ToolBar_lists = window.ToolBar_lists || [];
var ToolBar_timer = null;

// 在所属项的下方（或右方）打开下拉菜单，关闭同层及更深的菜单
function ToolBar_openList(list, item, right)
{
	var level = 0;
	while (level < ToolBar_lists.length && !ToolBar_lists[level].list.contains(item))
		level++;
	ToolBar_closeLists(level < ToolBar_lists.length ? level + 1 : 0);
	list.style.display = 'table';
	var a = item.getBoundingClientRect();
	var parent = list.offsetParent;
	var p = parent && getComputedStyle(parent).position != 'static' ? parent.getBoundingClientRect() : { left: -window.scrollX, top: -window.scrollY };
	list.style.left = (right ? a.right : a.left) - p.left + 'px';
	list.style.top = (right ? a.top : a.bottom) - p.top + 'px';
	ToolBar_lists.push({ list: list, item: item });
}

// 关闭从第level层起的下拉菜单
function ToolBar_closeLists(level)
{
	clearTimeout(ToolBar_timer);
	while (ToolBar_lists.length > level)
		ToolBar_lists.pop().list.style.display = '';
}

function ToolBar_closeLater()
{
	clearTimeout(ToolBar_timer);
	ToolBar_timer = setTimeout(function () { ToolBar_closeLists(0); }, 600);
}

// 打开菜单项的下拉菜单：工具栏上的项 (项, 位置项, 工具栏, 菜单组号)，下拉菜单中的项 (项, 工具栏, 菜单组号)
function ToolBarMenuItem_mouseover(itemId, anchorId, toolbar, group)
{
	var nested = arguments.length == 3;
	if (nested)
	{
		group = toolbar;
		toolbar = anchorId;
	}
	ToolBar_openList(document.getElementById(toolbar + '_MenuList' + group), document.getElementById(itemId), nested);
}

function ToolBarMenuItem_mouseout(itemId, parentGroup, toolbar, group)
{
	ToolBar_closeLater();
}

// 鼠标在下拉菜单上：保持打开，关闭不属于所指菜单项的更深层菜单
function ToolBarMenu_mouseover(list, parentItemId, parentGroupId)
{
	clearTimeout(ToolBar_timer);
	var target = window.event.target;
	for (var level = 0; level < ToolBar_lists.length; level++)
		if (ToolBar_lists[level].list.id == list)
		{
			var deeper = ToolBar_lists[level + 1];
			if (deeper && !deeper.item.contains(target))
				ToolBar_closeLists(level + 1);
			return;
		}
}

function ToolBarMenu_mouseout(list)
{
	ToolBar_closeLater();
}

// MSMenu: 菜单条上的标签
var MSMenu_owner = null;
var MSMenu_showClass = '';
var MSMenu_switch = false;

function MSMenu_column(columnName)
{
	return document.querySelector('td[ColumnName="' + columnName + '"]');
}

// 鼠标在菜单条上时保持下拉菜单打开
function MSMenu_checkMenuObject(groupId)
{
	clearTimeout(ToolBar_timer);
}

// 设置标签的样式，以及其下拉菜单打开时的样式
function MSMenu_config(columnName, cssClass, showClass)
{
	var column = MSMenu_column(columnName);
	if (!(ToolBar_lists[0] && ToolBar_lists[0].item == column))
		column.className = cssClass;
	MSMenu_showClass = showClass;
}

function MSMenu_setOwnerItem(columnName)
{
	MSMenu_owner = MSMenu_column(columnName);
}

function MSMenu_mOwner()
{
	return { item: MSMenu_owner };
}

// 已有别的标签的下拉菜单打开时，关闭它，由 ColumnUpHighlight 打开所指标签的下拉菜单
function MSMenu_openSubOwnerCloseNotOwner(e, groupId)
{
	var open = ToolBar_lists[0];
	MSMenu_switch = !!open && open.item != MSMenu_owner;
	if (MSMenu_switch)
		MSMenu_closeAllSubMenuGroup();
}

// 在标签下方打开其下拉菜单
function MSMenu_loadGroup(columnName, menuId, group, owner)
{
	ToolBar_openList(document.getElementById(menuId + '_MenuList' + group), owner, false);
	owner.className = MSMenu_showClass;
}

function MSMenu_closeAllSubMenuGroup()
{
	var open = ToolBar_lists[0];
	if (open && open.item.getAttribute('ColumnName'))
		open.item.className = 'Label';
	ToolBar_closeLists(0);
}

HTMLElement.prototype.ColumnUpHighlight = function (column, group)
{
	if (MSMenu_switch)
		MSMenu_loadGroup(column.getAttribute('ColumnName'), this.id, group, column);
	MSMenu_switch = false;
};

// 上下文菜单：隐藏菜单，在 controlid 所指元素上右击时显示于鼠标处，点击别处时隐藏
function MSMenu_CheckPostBackEvent(e, span)
{
	var menu = document.getElementById(span.getAttribute('name').split('$').join('_'));
	var control = document.getElementById(span.getAttribute('controlid'));
	menu.className = 'MSMenuContext';
	control.addEventListener('contextmenu', function (ev)
	{
		ev.preventDefault();
		menu.style.left = ev.pageX + 'px';
		menu.style.top = ev.pageY + 'px';
		menu.style.display = 'block';
	});
	document.addEventListener('click', function (ev)
	{
		if (!menu.contains(ev.target))
			menu.style.display = '';
	});
}
