using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web;
using System.Resources;
using CydeZo.Web.UI.WebControls;
using System.Security.Cryptography;
[assembly:TagPrefix("CydeZo.Web.UI.WebControls","ToolBar")]


namespace CydeZo.Web.UI.WebControls
{
}
