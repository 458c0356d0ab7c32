/*
 * Gives the ToolBar control its design-surface behaviour: resizing is switched off, a fixed set of
 * inherited, styling and data properties is hidden from the property grid, and instead of
 * rendering the real control the designer returns a static bordered DIV. The DIV's width comes
 * from the designed toolbar, reached through DesignToolBar.
 */
using System.Collections;
using System.IO;
using System.Drawing.Design;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.Design;
using CydeZo.Web.UI.WebControls;

namespace CydeZo.Web.UI.Design.WebControls
{
	#region ToolBarDesigner

	public class ToolBarDesigner : System.Web.UI.Design.ControlDesigner
	{
		#region Designer Methods

		public ToolBarDesigner() 
		{
		}

		public override bool AllowResize 
		{
			get { return false; }
		}

		#endregion

		#region Properties

		public CydeZo.Web.UI.WebControls.ToolBar DesignToolBar 
		{
			// Component is the control instance being designed, so this cast throws
			// InvalidCastException if the designer is attached to anything other than a ToolBar.
			get { return (CydeZo.Web.UI.WebControls.ToolBar)this.Component; }
		}

		#endregion

		#region Disable Properties

		/// <summary>
		/// Removing keys here only changes what the designer exposes for editing; the control's
		/// members themselves are untouched.
		/// </summary>
		protected override void PostFilterProperties(IDictionary Properties) 
		{
			Properties.Remove("EnableViewState");
			Properties.Remove("AccessKey");
			Properties.Remove("Font");
			Properties.Remove("ForeColor");
			Properties.Remove("BackColor");
			Properties.Remove("BorderColor");
			Properties.Remove("BorderStyle");
			Properties.Remove("BorderWidth");
			Properties.Remove("TabIndex");
			Properties.Remove("Items");
			Properties.Remove("DataSource");
			Properties.Remove("DataSourceID");
			Properties.Remove("MenuItemClick");
		}

		#endregion

		#region Render

		public override string GetDesignTimeHtml()
		{
			StringWriter strwriter = new StringWriter();
			HtmlTextWriter writer = new HtmlTextWriter(strwriter);

			HtmlGenericControl htmlcontrol = new HtmlGenericControl("DIV");
			// The width is copied from the toolbar's Width as text, so a Width of 200px produces
			// WIDTH: 200px; in the inline style.
			htmlcontrol.Attributes.Add("style","BACKGROUND-COLOR: threedface;border-bottom: black 1px solid; border-top: black 1px solid; border-left: black 1px outset; border-right: black 1px outset;PADDING-RIGHT: 10px; PADDING-LEFT: 10px;PADDING-BOTTOM: 5px; PADDING-TOP: 5px;WIDTH: " + DesignToolBar.Width.ToString() + ";");
			htmlcontrol.InnerHtml = "This is the MSToolBar design-time view.Because the MSToolBar will adjust its size to its content at run-time, its width is only approximate.";
			htmlcontrol.RenderControl(writer);

			return strwriter.ToString();
		
		}
		#endregion
	}

	#endregion

}
