/*
 * Supplies design-time behaviour for the MSMenu control: the designer offers no resizing, draws a
 * grey placeholder bar instead of the real menu, and hides a set of style and behaviour properties
 * from the property grid. Only the control's Width is reflected in the preview.
 */
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.Design.WebControls;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;

using CydeZo.Web.UI.WebControls;

namespace CydeZo.Web.UI.Design.WebControls
{
	/// <summary>
	/// MenuDesigner.
	/// 菜单控件的设计器类
	/// </summary>
	public class MenuDesigner : System.Web.UI.Design.ControlDesigner
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public MenuDesigner()
		{
		}

		/// <summary>
		/// 设置不允许用户修改菜单控件的大小属性（长、宽）
		/// </summary>
		public override bool AllowResize
		{
			// Returning false tells the designer host not to offer resize handles for the control.
			get{return false;}
		}

		/// <summary>
		/// 获取菜单控件本身
		/// </summary>
		public MSMenu DesignMSMenu
		{
			// Casts the designed component, so this designer works only when attached to an
			// MSMenu; any other component throws InvalidCastException here.
			get{return (MSMenu)base.Component;}
		}

		/// <summary>
		/// 菜单控件设计时显示的代码
		/// </summary>
		public override string GetDesignTimeHtml()
		{
			StringWriter stringWriter = new StringWriter();
			HtmlTextWriter htmlTextWriter = new HtmlTextWriter(stringWriter);
			HtmlGenericControl webControl = new HtmlGenericControl("div");
			// Width is written as the control's Unit string, for example 200px, while height stays
			// fixed at 25px whatever the menu holds.
			webControl.Attributes.Add("style","BORDER-RIGHT: lightgrey 2px solid; BORDER-TOP: lightgrey 2px solid; BORDER-LEFT: lightgrey 2px solid; WIDTH:"+DesignMSMenu.Width.ToString()+"; BORDER-BOTTOM: lightgrey 2px solid; HEIGHT: 25PX; BACKGROUND-COLOR: #f5f5f7");
			webControl.InnerHtml="Menu" ;
			webControl.RenderControl(htmlTextWriter);
			return stringWriter.ToString();
		}



		/// <summary>
		/// 从控件属性窗口中去除一些属性
		/// </summary>
		protected override void PostFilterProperties(IDictionary Properties)
		{
			// Removing these names hides them from the property grid; the control's own properties
			// are not changed.
			Properties.Remove("BackColor");
			Properties.Remove("ForeColor");
			Properties.Remove("BorderWidth");
			Properties.Remove("BorderColor");
			Properties.Remove("BorderStyle");
			Properties.Remove("Enabled");
			Properties.Remove("MouseGrid");
			Properties.Remove("MenuItemSpace");
			Properties.Remove("MenuType");
			Properties.Remove("MenuCollapse");
			Properties.Remove("EnableClickChangeTopMenuMenuType");
			Properties.Remove("ForceMouseOutAfterClick");
			Properties.Remove("RemotingURL");
		}
	}
	
}
