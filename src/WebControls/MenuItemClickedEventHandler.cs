/*
 * Declares the menu-item-click delegate and registers the MSMenu and ToolBar tag prefixes for the
 * controls' namespace.
 */
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web;
using System.Resources;
using CydeZo.Web.UI.WebControls;

[assembly:TagPrefix("CydeZo.Web.UI.WebControls","MSMenu")]
[assembly:TagPrefix("CydeZo.Web.UI.WebControls","ToolBar")]

namespace CydeZo.Web.UI.WebControls
{
	public delegate void MenuItemClickedEventHandler(object sender,MenuItemClickEventArgs e);
}
