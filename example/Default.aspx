<%@ Page Language="C#" %>
<%@ Register TagPrefix="cz" Namespace="CydeZo.Web.UI.WebControls" Assembly="CydeZo.Web.UI" %>
<script runat="server">
	void Page_Load(object sender, EventArgs e)
	{
		if (!IsPostBack)
		{
			DataMenu.DataSource = Server.MapPath("menu.xml");
			DataMenu.DataBind();
		}
	}

	void Menu_Click(object sender, MenuItemClickEventArgs e)
	{
		Clicked.Text = e.EventItem.ID + ": " + e.EventItem.Label;
	}
</script>
<html>
<head><title>CydeZo.Web.UI example</title><link rel="icon" href="data:,"/></head>
<body>
<form id="Form1" runat="server">
	<cz:ToolBar id="Bar" runat="server" ImagePath="default" Width="600px" OnMenuItemClick="Menu_Click">
		<cz:MenuItem ID="new" Label="New" LeftIcon="new" ToolTip="New"/>
		<cz:MenuItem ID="sep" Label="menu"/>
		<cz:MenuItem ID="edit" Label="Edit">
			<cz:MenuItem ID="copy" Label="Copy"/>
			<cz:MenuItem ID="more" Label="More">
				<cz:MenuItem ID="paste" Label="Paste special"/>
			</cz:MenuItem>
		</cz:MenuItem>
		<cz:MenuItem ID="locked" Label="Locked" Disable="true"/>
		<cz:MenuItem ID="hidden" Label="Hidden" Visable="false"/>
		<cz:MenuItem ID="home" Label="Home" Url="Default.aspx?from=home"/>
		<cz:MenuItem ID="refresh" Label="Refresh" KeyboardShortCut="MSPALT,MSPSHIFT,F5"/>
	</cz:ToolBar>
	<br style="clear:both"/>
	<div style="height:24px"><cz:MSMenu id="DataMenu" runat="server" OnMenuItemClick="Menu_Click"/></div>
	<br style="clear:both"/>
	<div id="area" style="width:300px;height:80px;border:1px solid gray">Right-click here</div>
	<cz:MSMenu id="PopMenu" runat="server" IsContextMenu="true" ContextControlID="area" ImagePath="default" Width="120px" OnMenuItemClick="Menu_Click">
		<cz:MenuItem ID="cut" Label="Cut"/>
		<cz:MenuItem ID="line" Label="|"/>
		<cz:MenuItem ID="paste2" Label="Paste" KeyboardShortCut="F13"/>
	</cz:MSMenu>
	<p>Clicked: <asp:Label id="Clicked" runat="server"/></p>
</form>
</body>
</html>
