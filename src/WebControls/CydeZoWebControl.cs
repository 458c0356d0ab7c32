/*
 * Static helpers shared by the controls: one builds an inline CSS string from a width plus a style
 * collection, the other formats a Color as a hex code.
 */
using System.Drawing;
using System.Resources;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using System.Xml.XPath;
using CydeZo.Web.UI.WebControls;
using CydeZo.Web.UI.Design.WebControls;

namespace CydeZo.Web.UI.WebControls
{
	public class CydeZoWebControl
	{
		internal CydeZoWebControl()
		{
		}

		internal static string GetControlStyle(Unit Width,CssStyleCollection Style)
		{
			// Only Width.Value is written, with no unit, so 120px gives width:120; and each style
			// entry is then appended as key:value;.
			string ControlStyle="position:static;float:left;white-space:nowrap;width:"+ Width.Value + ";";
			foreach(string key in Style.Keys)
			{
				ControlStyle=ControlStyle+key+":"+Style[key]+";";
			}
			return ControlStyle;
		}

		internal static string ConvertColorToString(Color _Color)
		{
			// Alpha is dropped and each channel becomes two lowercase hex digits, for example
			// R=255, G=10, B=200 gives #ff0ac8.
			return "#" + _Color.R.ToString("x2") + _Color.G.ToString("x2") +  _Color.B.ToString("x2");
		}



	}
}
