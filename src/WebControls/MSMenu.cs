/*
 * Renders a web menu that is either a horizontal menu bar or, when IsContextMenu is set, a
 * vertical list of items. Render drives everything: it writes client scripts, then calls
 * CreateMenu or BuildStaticMenu to add a Table to Controls. It renders those child controls inside
 * a div named by ClientID, then appends the context-menu marker span and the shortcut-key script.
 * Both builders read the inherited Items, ImagePath, MenuGroupCounter and MenuItemCounter, and
 * name client elements from ClientID and those counters so browser script can find them.
 * LoadControlConfig can set the options from XML attributes before rendering.
 */
using System;
using System.ComponentModel;
using System.Web.UI.WebControls; 
using System.Web.UI;
using System.Xml;
using CydeZo.Web.UI.Design.WebControls;
using System.Web;
using System.Resources;


namespace CydeZo.Web.UI.WebControls
{
	/// <summary>
	/// menu control
	/// </summary>
	[ToolboxData("<{0}:MSMenu runat=server></{0}:MSMenu>")]
	[ParseChildren(true,"Items"),
	Designer(typeof(MenuDesigner)),
	DefaultEvent("MenuItemClick"),
	DesignTimeVisible(true),
	Description("CydeZo WebControl MSMenu")]
    public sealed class MSMenu : ToolBar
	{

		//=============================================================
		//Variables
		//=============================================================
		private bool _IsContextMenu ;
		private string _ContextControlID;


		//=============================================================
		//public Methods 
		//=============================================================
		#region public MSMenu()
		/// <summary>
		/// the abstruction construct of MSMenu class
		/// </summary>
		public MSMenu()
		{
			//Set the variables
			_ContextControlID = "";
			_IsContextMenu = false ;
		}
		#endregion

		/// <summary>
		/// set or get the flag of control whether the menu controller is currsor menu or static menu.
		/// </summary>
		public bool IsContextMenu
		{
			get { return _IsContextMenu ;}
			set { _IsContextMenu = value ;}
		}

		/// <summary>
		/// set or get the id of the control where the  context menu follow show.
		/// </summary>
		public string ContextControlID
		{
			get { return _ContextControlID;}
			set { _ContextControlID = value ;}
		}

		#region protected internal override void LoadControlConfig(XmlNode ConfigNode)
		/// <summary>
		/// load control config information from xmlnode
		/// </summary>
		/// <param name="ConfigNode">XmlNode</param>
		protected internal override void  LoadControlConfig(XmlNode ConfigNode)
		{
			// Reads each attribute of ConfigNode and copies the five recognised ones onto the
			// control; any other attribute name falls to default and is ignored. bool.Parse
			// accepts only true or false, in any case, and throws FormatException otherwise.
			// Unit.Parse takes values such as "200px" or "100%".
			for (int i = 0 ; i < ConfigNode.Attributes.Count ; i ++)
			{
				switch (ConfigNode.Attributes[i].Name)
				{
					case("IsContextMenu"):
						IsContextMenu = bool.Parse(ConfigNode.Attributes[i].Value);
						break;
					case("ContextControlID"):
						ContextControlID = ConfigNode.Attributes[i].Value;
						break;
					case("ImagePath"):
						this.ImagePath = ConfigNode.Attributes[i].Value;
						break;
					case("EnableViewState"):
						this.EnableViewState = bool.Parse(ConfigNode.Attributes[i].Value);
						break;
					case("Width"):
						this.Width = Unit.Parse(ConfigNode.Attributes[i].Value);
						break;
					default:
						break;
				}
			}
		}
		#endregion

		//=============================================================
		//Private/protected methods
		//=============================================================
	
		#region  private void BuildStaticMenu()
		/// <summary>
		/// build menu of static. Because the method of this class overrides the base class' method, so the menu of 
		/// static is made by BuildStaticMenu().
		/// </summary>
		private void BuildStaticMenu()
		{
			string GroupID;
			Table  MenuTable; //the table bears a row
			Literal StaticMenuHead;//the <script> which description the two class which menu script will use.

			// Nothing is added when the control is hidden, so Render then has no table to output.
			if (Visible)
			{
				//初始化变量
				GroupID =  ClientID + "_MSMenu_" + MenuGroupCounter;
				MenuTable = new Table();
				Controls.Add(MenuTable);
				//设定菜单组的属性
				MenuTable.Attributes.Add("onselectstart","event.returnValue=false");
				MenuTable.Width = this.Width;
				MenuTable.CellPadding= 0 ;
				MenuTable.CellSpacing = 1 ;
				MenuTable.CssClass ="MSMenu";
				MenuTable.Style.Add("margin","0px 0px 0px 0px");
                //为菜单绑定相关事件，设定相关属性
                MenuTable.Attributes.Add("menuID" , GroupID );
                MenuTable.Attributes.Add("onmousemove" , 
                                    @"MSMenu_checkMenuObject('" + GroupID +"')");
				//////////////////////////////////
				//创建每个菜单条目
				//////////////////////////////////
				StaticMenuHead = new Literal();
				//the att menuItemOwner is use for compare whether the owner is
				//belong to this control.For the menu of static,menuItemOwner
				//is this control's UniqueID
				StaticMenuHead.Text ="<script>var menuItemOwner = '" + 
									this.UniqueID+"';" +
										"</script>";
				this.Controls.Add(StaticMenuHead);
				// Each visible item becomes its own row, so the items stack vertically; hidden
				// items leave no row.
				for (int k = 0 ; k < this.Items.Count ; k ++)
				{
					if (Items[k].Visable == true)
					{
						TableRow MenuItemRow = new TableRow();
						TableCell MenuItemCell = new TableCell();
						//如果label是 "|"，则发出分界线的ui
						if (this.Items[k].Label == @"|" )
						{
							MenuItemCell.Height = Unit.Pixel(3);
							MenuItemCell.VerticalAlign = VerticalAlign.Middle;
							MenuItemCell.Text = "<img src='" + this.ImagePath + 
								"line.gif' width='100%' border='0' height='1' />";
						}
						else
						{
							this.BuildSubMenuHtml(MenuItemCell, Items[k], GroupID);
						}
						MenuItemRow.Cells.Add(MenuItemCell);
						MenuTable.Rows.Add(MenuItemRow);
						MenuItemRow.Dispose();
						MenuItemCell.Dispose();
					}
				}
			}
		}
		#endregion
		
		#region protected internal override  void CreateMenu()
		/// <summary>
		/// build all children menu item's html
		/// </summary>
		protected internal override  void CreateMenu()
		{
			string GroupID;
			Table MenuTable;
			TableRow MenuRow;
			MenuItem CurrentItem;
			string LabelCSS;
			string TableCurrsorADD;
			if (Visible)
			{
				//初始化变量
				GroupID =  ClientID + "_MSMenu_" + MenuGroupCounter;
				MenuTable = new Table();
				this.Controls.Add(MenuTable);
				//attribute
				MenuTable.Attributes.Add("onselectstart","event.returnValue=false");
				MenuTable.Width = this.Width;
				MenuTable.Height = Unit.Parse("100%");
				MenuTable.CellPadding= 0 ;
				MenuTable.CellSpacing = 1 ;
				MenuTable.CssClass ="MSMenu";
				MenuTable.Attributes.Add("style",CydeZoWebControl.GetControlStyle(this.Width,this.Style));
				MenuTable.Attributes.Add("menuID" , GroupID );
                MenuTable.Attributes.Add("onmousemove" ,
                                        @"MSMenu_checkMenuObject('" + GroupID +"')");
				//创建菜单类第一行、第一列
				MenuRow = new TableRow();
				// A single row holds every item cell, so the menu lays out as a horizontal bar.
				MenuTable.Rows.Add(MenuRow);
				//创建菜单内容条目
				for (int i = 0 ; i < this.Items.Count ; i ++)
				{
					//检查是否有条目被标记为不可见，如果出现则不生成不可见条目对应的div
					if (this.Items[i].Visable)
					{
						CurrentItem = this.Items[i];
						// ColumnName comes from MenuItemCounter, which is raised after each
						// visible item. If the counter starts at 0, the first two visible items of
						// Menu1 get "Menu1_MSMenu_0" and "Menu1_MSMenu_1". Client script uses this
						// name to find and restyle the cell.
						string ColumnName = this.ClientID + "_MSMenu_" + 
							this.MenuItemCounter ;
						LabelCSS ="Label";
						TableCurrsorADD = "";
						// Disabled items keep their label but switch to the LabelDISABLE class and
						// a default cursor; they match neither branch below and so get no event
						// handlers.
						if (CurrentItem.Disable == true)
						{
							LabelCSS = "LabelDISABLE";
							TableCurrsorADD = "cursor:default";
						}

						//建立条目
						//菜单条目：
						TableCell tempcell = new TableCell();
						tempcell.Wrap = false;
						tempcell.Text = Items[i].Label ;
						tempcell.CssClass = LabelCSS;
						tempcell.Attributes.Add("ColumnName",ColumnName);
						MenuRow.Cells.Add(tempcell);

						//计算菜单条目行、列、计数器的加1计数
						this.MenuItemCounter ++;
						// Enabled items with a sub menu open the next group level,
						// MenuGroupCounter + 1, on hover and click, and BuildGroupMenuHtml builds
						// their group markup. Enabled items without a sub menu post back with the
						// item's ID as the event argument and close any open sub menu groups on
						// hover.
						if ( CurrentItem.HaveSubMenu & CurrentItem.Disable == false )//如果菜单条目包含子条目
						{
							//绑定并组织菜单项单条目对应列的相关属性
							//onmouseover
							tempcell.Attributes.Add("onmouseover",
								@"MSMenu_config('"+ColumnName+"','"+LabelCSS+"','LabelOnSubMenuSHOWGATE');"+
								@"MSMenu_setOwnerItem('"+ColumnName+"');"+
								@"MSMenu_openSubOwnerCloseNotOwner(event,'"+GroupID+"');"+
								@"document.getElementById('"+ClientID+"').ColumnUpHighlight(this,"+
								(MenuGroupCounter+1)+");");

							//mouseout
							tempcell.Attributes.Add("onmouseout",
								@"MSMenu_config('"+ColumnName+"','Label','"+TableCurrsorADD+"');");

							//绑定菜单条目单条目出现条目时，为其所在的条目菜单载入动态生成的条目列表
							tempcell.Attributes.Add("onclick",
								@"MSMenu_setOwnerItem('"+ColumnName+"');MSMenu_loadGroup('"+ColumnName+"','"+
								ClientID+"',"+(MenuGroupCounter+1)+",MSMenu_mOwner().item)");

							//创建有子条目的条目的动态菜单的主体——菜单条目的菜单项
							BuildGroupMenuHtml(CurrentItem,GroupID,ColumnName);
						}
						else if (CurrentItem.Disable == false)
						{
							//绑定并组织菜单条目列的点击事件
							tempcell.Attributes.Add("onclick",this.Page.GetPostBackClientEvent(this,CurrentItem.ID));
							//mouseover
							tempcell.Attributes.Add("onmouseover",@"MSMenu_config('"+ColumnName+"','"+LabelCSS+
								"','"+TableCurrsorADD+"');MSMenu_closeAllSubMenuGroup();");
							//mouseout
							tempcell.Attributes.Add("onmouseout",
								@"MSMenu_config('"+ColumnName+"','Label','"+TableCurrsorADD+"');");
						}
						//释放相关控件
						tempcell.Dispose();
					}
				}
				// The trailing filler cell is added only when Width has a nonzero value. An unset
				// Width has Value 0 and gets no filler, while "100%" gives 100 and gets the cell.
				if (this.Width.Value.ToString() != "0" )
				{
					//创建菜单类最后透明的一列
					TableCell TEND = new TableCell();
                    TEND.Attributes.Add("ColumnName", "MenuItemColumnTEND");
                    TEND.Attributes.Add("style" , @"margin:0px 0px 0px 0px; padding:0px 0px 0px 0px");                    
					MenuRow.Cells.Add(TEND);
				}
				//释放相关控件
				MenuRow.Dispose();
				MenuTable.Dispose() ;
			}
		}
		#endregion

		#region protected override void Render(HtmlTextWriter pOutPut)
		/// <summary>
		/// base control method of render
		/// </summary>
		/// <param name="pOutPut">HtmlTextWriter</param>
		protected override void Render(HtmlTextWriter pOutPut)
		{
			//声明初始化
			int i; 
			// The order matters: client files and the postback helper go first, and the child
			// tables are built and then rendered inside the div named by ClientID. The
			// context-menu flag script also comes before the script that clears postbackflag.
			this.RenderClientFiles(pOutPut);
			pOutPut.Write("<div style=\"display:; visibility:hidden; position:absolute\"></div>\r\n");
			pOutPut.Write(@"<script language='javascript'>");
			pOutPut.Write(@"function __doPostBackMSMenu(eventTarget,eventArgument){");
			// The helper posts through the form named Form1 if present, otherwise the page's first
			// form.
			pOutPut.Write(@"var theForm = document.Form1 || document.forms['Form1'];");
			pOutPut.Write(@"if (!theForm) { theForm = document.forms[0]; }");
			// Each '$' in the target becomes ':', so "Menu1$Item" is sent as "Menu1:Item".
			pOutPut.Write(@"theForm.__EVENTTARGET.value = eventTarget.split('$').join(':');");
			pOutPut.Write(@"theForm.__EVENTARGUMENT.value = eventArgument;");
			pOutPut.Write(@"theForm.submit();");
			pOutPut.Write(@"}");
			pOutPut.Write(@"</script>");
			pOutPut.Write(@"<div id='" + this.ClientID + @"'>");
			// Context menus use the vertical BuildStaticMenu layout plus a CurrentLabelPATH marker
			// named by UniqueID; other menus use the bar from CreateMenu.
			if (this.IsContextMenu)
			{
				pOutPut.Write(@"<div id ='CurrentLabelPATH'  name='" + this.UniqueID + @"' "
					+ @" style='position:absolute'></div>");
				BuildStaticMenu();
			}
			else
			{
				pOutPut.Write(@"<div id ='MSMenuSHOWGates_" + this.UniqueID + @"' style='visibility:'"+"'></div>");
				CreateMenu();
			}
			// The builder just called added its table to Controls, so the table is written here,
			// inside the ClientID div.
			for ( i = 0 ; i < this.Controls.Count ; i ++  )
			{
				this.Controls[i].RenderControl(pOutPut);
			}
			pOutPut.Write(@"</div>");
			//为静态菜单增加过程标签
			this.MakeStaticMenuPostBack(pOutPut);
			//为所有子菜单添加快捷键响应，包含总菜单
			this.CreateKeyShortScript(pOutPut);
			// Clears the postbackflag that MakeStaticMenuPostBack set earlier in this output, so
			// the flag stays set only from that script up to this one.
			pOutPut.Write(@"<script language='javascript'>");
			pOutPut.Write(@"if (window.postbackflag)");
			pOutPut.Write(@"{");
			pOutPut.Write(@"window.postbackflag = false;");
			pOutPut.Write(@"}</script>");
			pOutPut.Write(@"<script language='javascript' src='Design/WebControls/ToolBar/js/toolbarmenu2.js'></script>");
		}
		#endregion

        //为静态菜单增加过程标签，如果响应菜单条目激活事件将不会触发动态菜单关闭事件
        private void MakeStaticMenuPostBack(HtmlTextWriter OutContainer)
        {
            // Only context menus get the marker span. It carries UniqueID as its name and, when
            // ContextControlID is not empty, also carries the target control's ID and a mousedown
            // handler that calls MSMenu_CheckPostBackEvent.
            if (this.IsContextMenu)
            {
                //兼容IE的上下文菜单方案
                //为静态菜单增加过程标签，如果响应菜单条目激活事件将不会触发动态菜单关闭事件
                OutContainer.Write(@"<span id='MSMenuOnChangeEvent' ");
                if (this.ContextControlID == string.Empty)
                {
                    OutContainer.Write(@"name='" + this.UniqueID + @"' ");
                }
                else
                {
                    OutContainer.Write(@"name='" + this.UniqueID + @"' ");
                    OutContainer.Write(@"controlid='" + this.ContextControlID+@"' ");
                    OutContainer.Write("onmousedown=\"MSMenu_CheckPostBackEvent(event,this);\"");
                }
                OutContainer.Write(@"></span>");
                //
                OutContainer.Write(@"<script type='text/javascript' language='javascript'> window.postbackowner = '" +
                                        this.UniqueID + @"';");
                OutContainer.Write(@" if (!window.postbackflag)   { window.postbackflag = true ; }");
                OutContainer.Write(@" document.getElementById('MSMenuOnChangeEvent').fireEvent("+
                                        "'onmousedown');</script>");
            }
        }


        /// <summary>
        /// the name of the function that checks this menu's shortcut keys, empty when it has none
        /// </summary>
        private string KeyShortCallNames
        {
            // _strKeyScripts is inherited; when it holds script, ClientID becomes the
            // function-name suffix, and when it is empty the result is empty, which turns the
            // shortcut output off.
            get { return _strKeyScripts.Length > 0 ? this.ClientID : string.Empty; }
        }

        /// <summary>
        /// create the client script for the shortcut keys
        /// </summary>
        /// <param name="pOutPut">HtmlTextWriter</param>
        protected internal override void CreateKeyShortScript(HtmlTextWriter pOutPut)
        {
            // Wraps the collected key-check code in execCall_ followed by ClientID and assigns it
            // to document.onkeydown. Because that is a plain assignment, a later menu on the page
            // replaces an earlier menu's handler. The startup script registered under the key
            // "KeyDown" is added once per page, however many menus render.
            if (KeyShortCallNames.Length > 0)
            {
                pOutPut.Write("<script language='JavaScript' for='window'>");
                pOutPut.Write("function execCall_" + KeyShortCallNames + "(e){" + _strKeyScripts.ToString() + "}");
                pOutPut.Write("document.onkeydown = execCall_" + KeyShortCallNames.TrimEnd(',') + ";");
                pOutPut.Write("</script>");
                if (!this.Page.IsStartupScriptRegistered("KeyDown"))
                {
                    this.Page.RegisterStartupScript("KeyDown", "<script>window.addEventListener('KeyDown', document.onkeydown, false);</script>");
                }
            }
        }
    }
}
