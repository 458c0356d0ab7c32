namespace CydeZo.Web.UI.WebControls
{
	/// <summary>
	/// MenuItemClickEventArgs.
	/// 菜单项被点击时所发生的事件，包含被点击菜单项的属性
	/// </summary>
	public sealed class MenuItemClickEventArgs
	{
		private MenuItem _eveitem;

		// 构造方法
		public MenuItemClickEventArgs(MenuItem value)
		{
			this._eveitem = value;
		}

		/// <summary>
		/// 获取被点击的菜单项
		/// </summary>
		public MenuItem EventItem
		{
			get{return this._eveitem;}
		}
	}
}
