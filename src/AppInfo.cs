namespace CydeZo.Web.UI
{
	/// <summary>
	/// AppInfo.
	/// 应用程序状态信息
	/// </summary>
	public class AppInfo
	{
		/// <summary>
		/// 存放CSS主题文件的路径
		/// </summary>
		public const string CSSPath = "Common/XPStyle/";
		/// <summary>
		/// 存放菜单用到图标的路径
		/// </summary>
		public const string MenuImgPath = "Common/Images/";
	}
}
