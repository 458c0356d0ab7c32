// 快捷键：按键时依次执行各工具栏的快捷键检查，符合时如同点击该菜单项
document.addEventListener('keydown', function (e)
{
	for (var i = 0; i < keyShorts.length; i++)
		if (keyShorts[i](e) === false)
		{
			e.preventDefault();
			return;
		}
});
