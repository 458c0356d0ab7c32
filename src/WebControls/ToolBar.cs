/*
 * Builds a toolbar whose menu tree comes from XML during data binding, from parsed child MenuItem
 * objects, or from view state. Render calls CreateMenu to build the top-level row; BuildMenuHtml
 * emits each top-level item, and any item with a submenu calls BuildGroupMenuHtml, which calls
 * BuildSubMenuHtml for each child, so nested groups are built depth-first. The three counters
 * MenuGroupCounter, MenuItemCounter and MenuIconCounter are shared by these methods and number the
 * generated client IDs, so the order of the calls decides the IDs that the client scripts receive.
 * An enabled leaf item without a URL posts back with its ID, and RaisePostBackEvent finds that
 * item and raises MenuItemClick. SaveViewState stores the tree as XML, and LoadViewState rebuilds
 * it with LoadMenuConfig.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Xml;
using System.Text;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using CydeZo.Web.UI.WebControls;
using CydeZo.Web.UI.Design.WebControls;

namespace CydeZo.Web.UI.WebControls
{
    /// <summary>
    /// ParseChildren(true, "Items") maps the tag's inner markup onto the Items property.
    /// DefaultEvent makes MenuItemClick the event a designer wires up by default.
    /// </summary>
    [ParseChildrenAttribute(true, "Items")]
    [DesignerAttribute(typeof(ToolBarDesigner))]
    [DescriptionAttribute("CydeZo WebControl ToolBar")]
    [DesignTimeVisibleAttribute(true),
    ToolboxData("<{0}:ToolBar runat=server></{0}:ToolBar>")]
    [DefaultEventAttribute("MenuItemClick")]
    public class ToolBar : WebControl, IPostBackEventHandler, INamingContainer
    {
        /// <summary>
        /// 工具栏图标标值
        /// </summary>
        protected int MenuIconCounter;
        /// <summary>
        /// 工具栏菜单标值
        /// </summary>
        protected int MenuItemCounter;
        /// <summary>
        /// 工具栏菜单列表标值
        /// </summary>
        protected int MenuGroupCounter;
        /// <summary>
        /// 启用状态保存
        /// </summary>
        private bool _EnableState = true;
        /// <summary>
        /// 数据源
        /// </summary>
        private object _dataSource;
        /// <summary>
        /// 图片存放路径
        /// </summary>
        protected string _ImagePath;
        /// <summary>
        /// 图片文件扩展名
        /// </summary>
        protected string ExtName;
        /// <summary>
        /// Scratch result for FindMenuItem. It is reset to null before each search and overwritten
        /// on every match.
        /// </summary>
        private MenuItem _CurItem;
        /// <summary>
        /// Holds only the top-level items; deeper levels live in each item's SubItems.
        /// LoadMenuConfig clears it and refills it.
        /// </summary>
        private MenuItemCollection _Items;
        /// <summary>
        /// Holds key-handler script text that CreateKeyShortScript emits only when it is non-empty.
        /// It is internal, so code outside this class can append to it.
        /// </summary>
        internal StringBuilder _strKeyScripts;
        /// <summary>
        /// 菜单项单击事件代理
        /// </summary>
        private MenuItemClickedEventHandler MenuItemClickEvent;
        /// <summary>
        /// 定义一个菜单项单击事件
        /// </summary>
        public event MenuItemClickedEventHandler MenuItemClick
        {
            // Synchronized makes add and remove lock on the ToolBar instance, so concurrent
            // subscriptions cannot overwrite each other's delegate combination.
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add
            {
                MenuItemClickEvent += value;
            }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove
            {
                MenuItemClickEvent -= value;
            }

        }

        /// <summary>
        /// The counters start at zero, so the first toolbar row, item table and icon get IDs ending
        /// in _Group0, _Cells0 and _Image0. The collection is created with this toolbar as its
        /// owner.
        /// </summary>
        public ToolBar()
        {
            _EnableState = true; //enable state by default
            _ImagePath = "";
            _Items = new MenuItemCollection(this);
            // Appended to every icon name, so lefticon="save" resolves to ImagePath + "save.gif".
            ExtName = ".gif";
            MenuIconCounter = 0;
            MenuItemCounter = 0;
            MenuGroupCounter = 0;
            _strKeyScripts = new StringBuilder(); 
        }

        /// <summary>
        /// 取得图片存放路径
        /// </summary>
        public string ImagePath
        {
            get
            {
                return _ImagePath;
            }
            set
            {
                // The setter composes the path and the getter returns the composed form. Assigning
                // "blue" yields "Design/WebControls/ToolBar/blue/". With the default empty string,
                // image URLs are just the file names, relative to the page.
                _ImagePath = "Design/WebControls/ToolBar/" + value + @"/";
            }
        }

        public MenuItemCollection Items
        {
            get
            {
                return _Items;
            }
        }

        /// <summary>
        /// Backed by _EnableState rather than the base property. SaveViewState checks it to decide
        /// whether the menu XML is persisted at all.
        /// </summary>
        public override bool EnableViewState
        {
            get { return _EnableState; }
            set { _EnableState = value; }
        }
        /// <summary>
        /// Binds a data source to the invoked server control and all its child controls.
        /// </summary>
        public object DataSource
        {
            get
            {
                return _dataSource;
            }
            // Only a string (treated by OnDataBinding as a path to load) or an XmlDocument is
            // accepted. null matches neither type and throws ArgumentException.
            set
            {
                // a supported data source is either an XML file or an XML object already in memory
                if (value is string || value is XmlDocument)
                {
                    _dataSource = value;

                }
                else
                {
                    throw new ArgumentException("datasource must be an instance of a known type (for example xmldocument or string");
                }
            }
        }
        /// <summary>
        /// 单击菜单项后触发事件
        /// </summary>
        /// <param name="e"></param>
        private void CallMenuItemClickedEvent(MenuItemClickEventArgs e)
        {
            if (MenuItemClickEvent != null)
            {
                MenuItemClickEvent(this, e);
            }
        }

        protected override void OnDataBinding(EventArgs e)
        {
            base.OnDataBinding(e);
            // The resolver is set to null, so loading the file does not resolve external DTDs or
            // entities.
            XmlDocument configData = new XmlDocument();
            configData.XmlResolver = null;
            if (DataSource is string)
            {
                configData.Load((string)DataSource);

            }
            else if (DataSource is XmlDocument)
            {
                // The caller's document replaces the freshly created one, so its own resolver
                // setting is left unchanged.
                configData = (XmlDocument)DataSource;
            }
            else
            {
                // Reached when DataSource was never assigned.
                throw new ArgumentException("Datasource must be either an XML file or an in memory xmldocument");
            }
            //locate the control properties and pass them to LoadControlConfig for loading
            XmlNode confignode = configData.SelectSingleNode("/toolbar/control");
            // Both /toolbar/control and /toolbar/menu are expected. SelectSingleNode returns null
            // for a missing node, which then fails with a NullReferenceException in
            // LoadControlConfig or at OuterXml.
            LoadControlConfig(confignode);
            // The menu node is passed as an XML string, so data binding and view-state restore go
            // through the same LoadMenuConfig parser.
            LoadMenuConfig(configData.SelectSingleNode("/toolbar/menu").OuterXml);
        }
        /// <summary>
        /// This function gets the XML definition of the properties for the controls.
        /// 取控件XML定义的属性
        /// </summary>
        /// <param name="ConfigNode"></param>
        protected internal virtual void LoadControlConfig(XmlNode ConfigNode)
        {
            // Attribute names match case-sensitively and unknown ones are ignored. bool.Parse and
            // Unit.Parse throw FormatException on bad values. Example: imagepath="blue" sets
            // ImagePath to "Design/WebControls/ToolBar/blue/".
            for (int i = 0; i < ConfigNode.Attributes.Count; i++)
            {

                switch (ConfigNode.Attributes[i].Name)
                {
                    case "imagepath":
                        ImagePath = ConfigNode.Attributes[i].Value;
                        break;
                    case "EnableViewState":
                        EnableViewState = bool.Parse(ConfigNode.Attributes[i].Value);
                        break;
                    case "Width":
                        Width = Unit.Parse(ConfigNode.Attributes[i].Value);
                        break;
                }
            }
        }

        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            // eventArgument is the item ID embedded by GetPostBackClientEvent in the item
            // builders. If no item has that ID, the event args carry null.
            CallMenuItemClickedEvent(new MenuItemClickEventArgs(FindMenuItem(eventArgument)));
        }

        /// <summary>
        /// Resets _CurItem, then walks the whole tree. The search does not stop at a match, so when
        /// IDs repeat, the last match in depth-first order is returned.
        /// </summary>
        internal MenuItem FindMenuItem(string MenuItemID)
        {
            _CurItem = null;
            FindMenuItem(MenuItemID, Items);
            return _CurItem;
        }

        private void FindMenuItem(string MenuID, MenuItemCollection itemCollection)
        {
            foreach (MenuItem item in itemCollection)
            {
                if (item.ID.Equals(MenuID))
                {
                    _CurItem = item;
                }
                // Recurses into every item with children, so items at any depth are found.
                if (item.SubItems.Count > 0)
                {
                    FindMenuItem(MenuID, item.SubItems);
                }
            }
        }
        /// <summary>
        /// 创建菜单
        /// </summary>
        protected internal virtual void CreateMenu()
        {
            // An invisible toolbar adds no tables. The row ID uses MenuGroupCounter without
            // incrementing it, so on the first render it is ClientID_Group0, while groups built
            // later increment first and start at _MenuList1.
            if (Visible)
            {
                //该层的标识
                string GroudID = ClientID + "_Group" + MenuGroupCounter;
                //生成一个Table,表示一个菜单项组或者组中的一个项目的菜单
                Table ItemMenu = new Table();
                //添加该Table到父层中
                Controls.Add(ItemMenu);
                ItemMenu.Attributes.Add("some", "yes");
                //表单宽度
                ItemMenu.Width = Width;
                //表单高度
                ItemMenu.Height = Unit.Parse("26px");
                //单元格间宽度为0
                ItemMenu.CellPadding = 0;
                //单元格间距为0
                ItemMenu.CellSpacing = 0;
                //样式赋予
                ItemMenu.CssClass = "menuItem";
                //表单的样式赋予
                ItemMenu.Attributes.Add("style", CydeZoWebControl.GetControlStyle(Width, base.Style));
                //表单元素标识
                ItemMenu.Attributes.Add("id", GroudID);
                //自定义按钮行为
                ItemMenu.Attributes.Add("onclick", "javascript:ToolBar_DoClick(this,'" + GroudID + "');");
                //菜单中的一行
                TableRow ImageMenu = new TableRow();
                ImageMenu.CssClass = "menuImage";
                ItemMenu.Rows.Add(ImageMenu);
                //Create the cells for the image menu                
                TableCell ImageMenuCell = new TableCell();
                ImageMenuCell.Attributes.Add("class", "menuImageCell");
                //生成撑出整个菜单展示的图片,用表格盛装
                ImageMenuCell.Text = "<img src='" + ImagePath + "m_start.gif' width='1' height='16'>";
                ImageMenuCell.CssClass = "menuRepeater";
                ImageMenu.Cells.Add(ImageMenuCell);
                //进入循环,进行图片内生成菜单项的循环                
                for (int i = 0; i < Items.Count; i++)
                {
                    // Hidden items get no cell at all, so they leave no gap.
                    if (Items[i].Visable)
                    {
                        MenuItem MenuI = Items[i];
                        //用于存储菜单项的单元格
                        TableCell MenuCell = new TableCell();
                        //添加该单元格
                        ImageMenu.Cells.Add(MenuCell);
                        //若标签标识为menu则该单元为分隔符(样式控制
                        if (MenuI.Label == "menu")
                        {
                            // An item whose Label is exactly "menu" becomes a 50px separator image
                            // instead of a clickable item.
                            MenuCell.Attributes.Add("style", "width:50px;");
                            MenuCell.Text = "<img src='" + ImagePath + "nav_separator.gif'>";                           
                        }
                        else
                        {                           
                            //否则生成菜单项
                            BuildMenuHtml(MenuCell, Items[i], GroudID, "menuItem", "menuItemSelected");
                        }
                    }
                }
                //调整菜单项的宽度
                if (Width.Value.ToString() != "0")
                {
                    // When Width is not set its Value is 0 and no filler cell is added. Any
                    // nonzero width, such as 600px, appends a 240px cell after the items.
                    TableCell TransparentCell = new TableCell();
                    TransparentCell.Attributes.Add("class", "menuImageCell");
                    TransparentCell.Attributes.Add("style", "width:240px; whitespace: nowrap");
                    ImageMenu.Cells.Add(TransparentCell);

                }


                //清空表
                ItemMenu.Dispose();
                ImageMenu.Dispose();
            }
        }

        /// <summary>
        /// Only MenuItem objects are kept; any other parsed content, such as literal text, is
        /// dropped.
        /// </summary>
        protected override void AddParsedSubObject(Object pObj)
        {
            if (pObj is MenuItem)
            {
                Items.Add((MenuItem)pObj);
            }
        }
        /// <summary>
        /// 该方法负责生成菜单组中的项目所构成的菜单,由生成菜单项的方法所触发
        /// </summary>
        protected internal void BuildGroupMenuHtml(MenuItem CurrentItem, string ParentGroupCode, string ParentItemCode)
        {
            //计算菜单组的计数器该值表示工具栏中的菜单组对象的数
            MenuGroupCounter = MenuGroupCounter + 1;
            //菜单项该层的标识
            string GroupID = ClientID + "_MenuList" + MenuGroupCounter;
            //生成菜单组
            Table objectMenu = new Table();
            //添加至父层
            Controls.Add(objectMenu);
            //表单设定标识
            objectMenu.Attributes.Add("id", GroupID);
            // The ID uses MenuGroupCounter after its increment, which equals the MenuGroupCounter
            // + 1 the calling item wrote into its handlers just before this call. Example: with
            // the counter at 0, the item passes 1 and this table gets ClientID_MenuList1. The
            // table is added to the toolbar's Controls, not to the item's cell, so groups render
            // after the toolbar table in creation order.
            objectMenu.Attributes.Add("Style", "z-index:+999");
            objectMenu.Attributes.Add("class", "menu");
            objectMenu.CssClass = "menu";
            objectMenu.CellPadding = 0;
            objectMenu.CellSpacing = 1;      
            //菜单项自定义属性
            objectMenu.Attributes.Add("onmouseout", "javascript:ToolBarMenu_mouseout('" + GroupID + "');");
            // The group's mouseover passes its own ID, the parent item's table ID and the parent
            // group's ID to the client script.
            objectMenu.Attributes.Add("onmouseover", "javascript:ToolBarMenu_mouseover('" + GroupID + "','" + ParentItemCode + "','" + ParentGroupCode + "');");
            //进入循环
            for (int i = 0; i < CurrentItem.SubItems.Count; i++)
            {
                // Hidden sub-items produce no row.
                if (CurrentItem.SubItems[i].Visable)
                {
                    //菜单中的一行
                    TableRow MenuRow = new TableRow();
                    //菜单中的一个单元格
                    TableCell MyCell = new TableCell();
                    // The same "menu" label rule as the top level applies, but here the separator
                    // is a 1px-high, full-width image.
                    if (CurrentItem.SubItems[i].Label == "menu")
                    {
                        //生成的为分隔符
                        MyCell.Text = "<img src='" + ImagePath + "nav_separator.gif' height='1' width='100%'>";
                    }
                    else
                    {
                        //生成的为菜单项
                        BuildSubMenuHtml(MyCell, CurrentItem.SubItems[i], GroupID);
                    }
                    //添加单元格
                    MenuRow.Cells.Add(MyCell);
                    //把该行加入菜单
                    objectMenu.Rows.Add(MenuRow);
                    //清空
                    MenuRow.Dispose();
                    MyCell.Dispose();
                }
            }
            //清空
            objectMenu.Dispose();
        }
        /// <summary>
        /// 生成菜单表单结构的方法
        /// </summary>
        /// <param name="ParentCell"></param>
        /// <param name="CurrentItem"></param>
        /// <param name="ParentGroupID"></param>
        protected internal void BuildSubMenuHtml(TableCell ParentCell, MenuItem CurrentItem, string ParentGroupID)
        {
            //设置图片变量
            string ImageID = "";
            // Enabled defaults; a disabled item switches both names to menuItemDisable, so its
            // hover toggle keeps the same class.
            string CssClass = "menuItem";
            string OverClass = "menuItemSelected";
            string LefticonPath = "";
            string LefticonoverPath = "";
            //整个目录表的标识
            string ItemTableID = ClientID + "_Cells" + MenuItemCounter;
            // The ID is taken before the increment. BuildMenuHtml uses the same counter, so
            // top-level and nested item tables share one _Cells numbering sequence.
            MenuItemCounter = MenuItemCounter + 1;
            if (CurrentItem.Disable)
            {
                CssClass = "menuItemDisable";
                OverClass = "menuItemDisable";
            }
            //菜单项表
            Table ItemsTable = new Table();
            ItemsTable.Attributes.Add("id", ItemTableID);
            ItemsTable.CssClass = CssClass;
            ItemsTable.Attributes.Add("tableClass", "true");
            ItemsTable.CellPadding = 0;
            ItemsTable.CellSpacing = 0;
            ItemsTable.Attributes.Add("onclick", "javascript:ToolBarMenuItem_click(this);");
            //创建行,放置图标、文本、快捷键、箭头四个单元格
            TableRow MenuRow = new TableRow();
            // Here the tooltip goes on the row as a title. BuildMenuHtml instead puts it in the
            // icon's alt text.
            MenuRow.Attributes.Add("title", CurrentItem.ToolTip);
            TableCell MenuText = new TableCell();
            TableCell MenuIcon = new TableCell();
            TableCell MenuHotKey = new TableCell();
            TableCell MenuArrow = new TableCell();
            // The cell order is fixed as icon, text, hotkey, arrow, so every sub-item row has four
            // cells even when some are empty.
            MenuRow.Cells.Add(MenuIcon);
            MenuRow.Cells.Add(MenuText);            
            MenuRow.Cells.Add(MenuHotKey);
            MenuRow.Cells.Add(MenuArrow);
            ItemsTable.Rows.Add(MenuRow);
            ParentCell.Controls.Add(ItemsTable);
            //填居以上单元格
            MenuIcon.Attributes.Add("class", "menuIcon");
            MenuIcon.Attributes.Add("onclick", "javascript:;");            
            MenuText.Text = CurrentItem.Label;                      
            MenuHotKey.Wrap = false;
            // Visible = false keeps the hotkey cell from rendering. Only the enabled-leaf branch
            // below makes it visible.
            MenuHotKey.Visible = false;
            MenuHotKey.Attributes.Add("class", "menuKey");
            MenuHotKey.Attributes.Add("onclick", "javascript:;");
            MenuArrow.Attributes.Add("width", "13");
            MenuArrow.Attributes.Add("class", "menuArrow");
            MenuArrow.Attributes.Add("onclick", "javascript:;");
            //如果左边图片不为空
            if (CurrentItem.LeftIcon != string.Empty & CurrentItem.LeftIconOver != (string.Empty))
            {
                //图片的名称
                ImageID = ClientID + "_Image" + MenuIconCounter;

                //本控件类路径的字符串和散出来的标志和循环器连起的字符串—带有路径 
                LefticonPath = ImagePath + CurrentItem.LeftIcon + ExtName;
                //左边图片变上去后的路径的字符串和散出来的标志和循环器连起的字符串—带有路径                     
                LefticonoverPath = ImagePath + CurrentItem.LeftIconOver + ExtName;
                //为单元格的内容赋值为一个带路径的img标签                
                MenuIcon.Text = "<img id='" + ImageID + "' src='" + ImagePath + CurrentItem.LeftIcon + ExtName + "' border='0'>";
                //循环器的计数加1 
                MenuIconCounter++;
            }
            //如果有子菜单并且未被禁用
            if (CurrentItem.HaveSubMenu & !CurrentItem.Disable)
            {
                //为前面的小三角单元格赋值一个图标的标识                
                MenuArrow.Text = "<img src='" + ImagePath + "submenu.gif'>";                

                //为表设置自定义属性,包括标识、样式——当CSS文件改变时该样式也随改变
                ItemsTable.Attributes.Add("onmouseover", "javascript:toggle('" + ItemTableID + "','" + OverClass + "','" + ImageID + "','" + LefticonoverPath + "');ToolBarMenuItem_mouseover('" + ItemTableID + "','" + this.ClientID + "'," + (MenuGroupCounter + 1) + ");");
                // If the item lacks either icon name, ImageID and both paths are still empty
                // strings here, and toggle receives '' for them. Both handlers pass
                // MenuGroupCounter + 1, the number the nested group is about to take in
                // BuildGroupMenuHtml.
                ItemsTable.Attributes.Add("onmouseout", "javascript:toggle('" + ItemTableID + "','" + CssClass + "','" + ImageID + "','" + LefticonPath + "','" + OverClass + "');ToolBarMenuItem_mouseout('" + ItemTableID + "','" + ParentGroupID + "','" + this.ClientID + "'," + (MenuGroupCounter + 1) + ");");
                //生成菜单组
                BuildGroupMenuHtml(CurrentItem, ParentGroupID, ItemTableID);

            }
            else if (CurrentItem.Disable)
            {
                // A disabled item gets no postback, href or hover handlers. It also gets no arrow,
                // even if it has sub-items.
                ItemsTable.CssClass = "menuItemDisable";
            }
            else
            {
                // Only enabled leaf items show their shortcut text and register a key script
                // against their table ID.
                MenuHotKey.Visible = true;
                MenuHotKey.Text = CurrentItem.KeyboardShortCut;
                CurrentItem.GetKeyScript(ItemTableID);
                // An empty Url means the item posts back: the postback attribute holds the
                // GetPostBackClientEvent script, with the item ID as the argument that
                // RaisePostBackEvent receives. Any other value is written as an href attribute.
                if (CurrentItem.Url == String.Empty)
                    ItemsTable.Attributes.Add("postback", Page.GetPostBackClientEvent(this, CurrentItem.ID));
                else
                    ItemsTable.Attributes.Add("href", CurrentItem.Url);
                ItemsTable.Attributes.Add("onmouseover", "javascript:toggle('" + ItemTableID + "','" + OverClass + "','" + ImageID + "','" + LefticonoverPath + "');");
                ItemsTable.Attributes.Add("onmouseout", "javascript:toggle('" + ItemTableID + "','" + CssClass + "','" + ImageID + "','" + LefticonPath + "','" + LefticonoverPath + "');");
            }
            ItemsTable.Dispose();
            MenuRow.Dispose();
            MenuText.Dispose();
            MenuIcon.Dispose();
            MenuHotKey.Dispose();
        }
        /// <summary>
        /// 该方法负责把菜单项和子菜单项的对象的地址赋给当前对象,使相关属性及方法用到这些对象
        /// </summary>
        /// <param name="CurrentItem"></param>
        internal void parseItem(MenuItem CurrentItem)
        {
            // Sets the item's _refParent to this toolbar, then passes each of the item's existing
            // SubItems to its AddSubMenu.
            CurrentItem._refParent = this;
            foreach (MenuItem SubItem in CurrentItem.SubItems)
            {
                CurrentItem.AddSubMenu(SubItem);
            }
        }
        /// <summary>
        /// 生成工具栏上的菜单项
        /// </summary>
        /// <param name="ParentCell"></param>
        /// <param name="CurrentItem"></param>
        /// <param name="ParentGroupID"></param>
        private void BuildMenuHtml(TableCell ParentCell, MenuItem CurrentItem, string ParentGroupID, string CurrentClass, string OverClass)
        {
            //设置图片变量
            string ImageID = "";
            string LefticonPath = "";
            string LefticonoverPath = "";
            //for the table by itself
            string ItemTableID = ClientID + "_Cells" + MenuItemCounter;
            // Shares MenuItemCounter with BuildSubMenuHtml; see the numbering note there.
            MenuItemCounter = MenuItemCounter + 1;
            if (CurrentItem.Disable)
            {
                // The parameters are reassigned locally, so the caller's class names are
                // unaffected.
                CurrentClass = "menuItemDisable";
                OverClass = "menuItemDisable";
            }

            Table ItemsTable = new Table();
            ItemsTable.Attributes.Add("id", ItemTableID);
            ItemsTable.CssClass = CurrentClass;
            ItemsTable.Attributes.Add("tableClass", "true");
            ItemsTable.CellPadding = 0;
            ItemsTable.CellSpacing = 0;
            ItemsTable.Attributes.Add("onclick", "javascript:ToolBarMenuItem_click(this);");

            TableRow MenuRow = new TableRow();

            TableCell MenuIcon = new TableCell();
            TableCell MenuText = new TableCell();
            TableCell MenuArrow = new TableCell();

            // Unlike sub-items, top-level rows are built conditionally: the icon cell is always
            // present, a text cell only when there is a label, an arrow cell only for an enabled
            // item with a submenu, and there is never a hotkey cell.
            MenuIcon.Attributes.Add("class", "menuIcon");
            MenuRow.Cells.Add(MenuIcon);
            ItemsTable.Rows.Add(MenuRow);
            ParentCell.Controls.Add(ItemsTable);

            if (CurrentItem.Label != string.Empty)
            {
                MenuText.Wrap = false;
                MenuText.Text = CurrentItem.Label;
                MenuText.VerticalAlign = VerticalAlign.Middle;
                MenuText.Attributes.Add("class", "menuText");
                MenuRow.Cells.Add(MenuText);
            }
            // The single & evaluates both operands. An icon is drawn only when both lefticon and
            // lefticonover are non-empty, and only then does MenuIconCounter advance.
            if (CurrentItem.LeftIcon != string.Empty & CurrentItem.LeftIconOver != (string.Empty))
            {
                ImageID = ClientID + "_Image" + MenuIconCounter;

                LefticonPath = ImagePath + CurrentItem.LeftIcon + ExtName;
                LefticonoverPath = ImagePath + CurrentItem.LeftIconOver + ExtName;
                MenuIcon.Text = "<img id='" + ImageID + "' src='" + ImagePath + CurrentItem.LeftIcon + ExtName + "' alt='" + CurrentItem.ToolTip + "' border='0'>";
                MenuIconCounter = MenuIconCounter + 1;
            }
            // Items with a submenu are treated as openers only when enabled; a disabled parent
            // falls to the next branch.
            if (CurrentItem.HaveSubMenu & !CurrentItem.Disable)
            {
                MenuIcon.Attributes.Add("onclick", "javascript:;");
                MenuArrow.Attributes.Add("class", "menuArrow");
                MenuArrow.Text = "<img src='" + ImagePath + "submenu.gif'>";
                MenuRow.Cells.Add(MenuArrow);

                ItemsTable.Attributes.Add("onmouseout", "javascript:toggle('" + ItemTableID + "','" + CurrentClass + "','" + ImageID + "','" + LefticonPath + "','" + LefticonoverPath + "');ToolBarMenuItem_mouseout('" + ItemTableID + "','" + ParentGroupID + "','" + this.ClientID + "'," + (MenuGroupCounter + 1) + ");");
                ItemsTable.Attributes.Add("onmouseover", "javascript:toggle('" + ItemTableID + "','" + OverClass + "','" + ImageID + "','" + LefticonoverPath + "');");
                // This Add reuses the "onclick" key set earlier, so for a top-level item with a
                // submenu, the click calls ToolBarMenuItem_mouseover with this item's table ID in
                // both ID positions instead of ToolBarMenuItem_click. Mouseover on this table only
                // toggles the style.
                ItemsTable.Attributes.Add("onclick", "javascript:ToolBarMenuItem_mouseover('" + ItemTableID + "','" + ItemTableID + "','" + this.ClientID + "'," + (MenuGroupCounter + 1) + ");");
                // The toolbar row's ID is passed as the parent group and this table's ID as the
                // parent item, which the new group writes into its own mouseover handler.
                BuildGroupMenuHtml(CurrentItem, ParentGroupID, ItemTableID);

            }
            else if (CurrentItem.Disable)
            {
                ItemsTable.CssClass = CurrentClass;
            }
            else
            {
                // Leaf handling matches BuildSubMenuHtml except that no hotkey text is shown.
                CurrentItem.GetKeyScript(ItemTableID);
                if (CurrentItem.Url == String.Empty)  
                    ItemsTable.Attributes.Add("postback", Page.GetPostBackClientEvent(this, CurrentItem.ID));
                else
                    ItemsTable.Attributes.Add("href", CurrentItem.Url);
                ItemsTable.Attributes.Add("onmouseover", "javascript:toggle('" + ItemTableID + "','" + OverClass + "','" + ImageID + "','" + LefticonoverPath + "');");
                ItemsTable.Attributes.Add("onmouseout", "javascript:toggle('" + ItemTableID + "','" + CurrentClass + "','" + ImageID + "','" + LefticonPath + "','" + LefticonoverPath + "');");
            }

            ItemsTable.Dispose();
            MenuRow.Dispose();
            MenuIcon.Dispose();
            MenuText.Dispose();
            MenuArrow.Dispose();
        }

        protected internal virtual void CreateKeyShortScript(HtmlTextWriter pOutPut)
        {
            // Nothing is written when no key script text was collected.
            if (_strKeyScripts.Length > 0)
            {
                pOutPut.Write("<script language='javascript'>\n");
                // `window.keyShorts || []` creates the array on first use, so several toolbars on
                // one page each push their own handler. TrimEnd(',') removes trailing commas from
                // the collected text before it is wrapped in the function body.
                pOutPut.Write("(window.keyShorts = window.keyShorts || []).push(function(e){" + _strKeyScripts.ToString().TrimEnd(',') + "});\n");
                pOutPut.Write("</script>\n");

                // The "toolbarkey" key registers toolbarkey.js only once per page, however many
                // toolbars emit key scripts.
                if (!Page.IsStartupScriptRegistered("toolbarkey"))
                {
                    Page.RegisterStartupScript("toolbarkey", "<script language=\"javaScript\" src=\"Design/WebControls/ToolBar/js/toolbarkey.js\"></script>");
                }
            }
        }
        /// <summary>
        /// 引入菜单用到的客户端脚本和样式
        /// </summary>
        protected void RenderClientFiles(System.Web.UI.HtmlTextWriter pOutPut)
        {
            // These tags are written on every render of every instance, unlike the key script,
            // which is registered once per page.
            pOutPut.Write("<script language='javascript' src='Design/WebControls/ToolBar/js/toolbar.js'></script>");
            pOutPut.Write("<script language='javascript' src='Design/WebControls/ToolBar/js/toolbarmenu.js'></script>");
            pOutPut.Write("<style>@import url(Design/WebControls/ToolBar/CSS/toolbar.css);</style>");
        }
        protected override void Render(System.Web.UI.HtmlTextWriter pOutPut)
        {
            RenderClientFiles(pOutPut);
            // The wrapper div takes UniqueID, and the generated tables inside use ClientID-based
            // IDs.
            pOutPut.Write("<div id='" + UniqueID + "'>");

            //创建菜单
            CreateMenu();
            //开始生成内部样式
            for (int MItem = 0; MItem < Controls.Count; MItem++)
            {
                // Renders the toolbar table first, then each group table in the order CreateMenu
                // and the builders added them.
                Controls[MItem].RenderControl(pOutPut);
            }
            pOutPut.Write("</div>\n");
            //创建快捷键
            CreateKeyShortScript(pOutPut);
            // Written after the closing div, so the toolbar's elements come before this script in
            // the page.
            pOutPut.Write("<script language='javascript' src='Design/WebControls/ToolBar/js/toolbarmenu2.js'></script>");
        }

        protected override void LoadViewState(object State)
        {
            Pair p;
            // State is the Pair built by SaveViewState: the base state first, then the menu XML.
            // When view state was disabled, SaveViewState returned null and the items keep
            // whatever markup or data binding produced.
            if (State != null)
            {
                p = (Pair)State;
                base.LoadViewState(p.First);
                LoadMenuConfig((string)p.Second);
            }
        }
        /// <summary>
        /// This method configures the menu from the xml specified.
        /// </summary>
        /// <param name="xml"></param>
        private void LoadMenuConfig(string xml)
        {
            // Clearing first makes a reload replace the tree rather than append to it.
            Items.Clear();
            //use a reader to walk the xml document stream
            XmlTextReader reader = new XmlTextReader(xml, XmlNodeType.Document, null);
            reader.XmlResolver = null;
            // The root element's name is never checked, so both the <menu> element from data
            // binding and the <menuzero> root from view state parse the same way.
            parseXml(this, reader);
        }

        /// <summary>
        /// The ParseXml method reads an XML structure into an in
        /// memory collection of MenuItem objects.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="reader"></param>
        private void parseXml(ToolBar obj, XmlTextReader reader)
        {
            //make a place to start storing objects
            MenuItemCollection objList = Items;
            // Holds the open menuitem whose children are being read; null means new items go to
            // the top-level Items.
            MenuItem lastobj = null;
            //walk doucment
            while (reader.Read())
            {
                //只解析menuitem对象的标签
                if (reader.Name.Equals("menuitem"))
                {
                    // A closing </menuitem> steps back up to the parent, restoring the level for
                    // following siblings.
                    if (reader.NodeType == XmlNodeType.EndElement)
                    {
                        //删除父节点
                        if (lastobj != null)
                        {
                            lastobj = lastobj.Parent;
                        }
                    }
                    else
                    {
                        //加载元素在内存中创建一个MenuItem对象
                        MenuItem newobj = new MenuItem();
                        newobj.Parent = lastobj;
                        // Attributes are read while the reader is still on the start tag.
                        LoadMenuItemConfig(newobj, reader);
                        // Example: in <menuitem id="a"><menuitem id="b"/></menuitem><menuitem
                        // id="c"/>, a and c land in Items and b lands in a's SubItems.
                        objList = lastobj != null ? lastobj.SubItems : Items;
                        //加载菜单项
                        objList.Add(newobj);
                        //最后使用的对象
                        if (!reader.IsEmptyElement)
                        {
                            // A self-closing <menuitem/> produces no EndElement node, so it must
                            // not become current; otherwise following siblings would nest under
                            // it.
                            lastobj = newobj;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// This method takes the reader in memory and create MenuItems out of the menuitem nodes
        /// of the Xml
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="reader"></param>
        private void LoadMenuItemConfig(MenuItem obj, XmlTextReader reader)
        {
            // Only attributes that are present are copied; absent ones leave MenuItem's own
            // defaults. Names are case-sensitive and must match those written by
            // grabMenuAttributes.
            if (reader.GetAttribute("id") != null)
            {
                obj.ID = reader.GetAttribute("id");
            }

            if (reader.GetAttribute("label") != null)
            {
                obj.Label = reader.GetAttribute("label");
            }

            if (reader.GetAttribute("lefticon") != null)
            {
                obj.LeftIcon = reader.GetAttribute("lefticon");
            }

            if (reader.GetAttribute("lefticonover") != null)
            {
                obj.LeftIconOver = reader.GetAttribute("lefticonover");
            }
            if (reader.GetAttribute("tooltip") != null)
            {
                obj.ToolTip = reader.GetAttribute("tooltip");
            }

            if (reader.GetAttribute("url") != null)
            {
                obj.Url = reader.GetAttribute("url");
            }

            if (reader.GetAttribute("keyboardshortcut") != null)
            {
                obj.KeyboardShortCut = reader.GetAttribute("keyboardshortcut");
            }
            // Only presence matters: Disable="false" still disables, and any Visable attribute
            // hides the item. This matches grabMenuAttributes, which writes these attributes only
            // when the flag applies.
            obj.Disable = reader.GetAttribute("Disable") != null;
            obj.Visable = reader.GetAttribute("Visable") == null;
        }

        /// <summary>
        /// 保存状态
        /// </summary>
        /// <returns></returns>
        protected override object SaveViewState()
        {
            // When EnableViewState is false, it returns null and LoadViewState then restores
            // nothing for the menu.
            if (EnableViewState)
            {
                //we persist everything as xml
                return new Pair(base.SaveViewState(), grabXmlForMenus());
            }
            return null;
        }


        /// <summary>
        /// This helper funciton takes the internal objects and serailizes them back to XML
        /// for view state persistence
        /// </summary>
        /// <returns></returns>
        private string grabXmlForMenus()
        {
            // Builds XML such as <menuzero><menuitem id="a" label="Open"><menuitem
            // id="b"/></menuitem></menuzero>. parseXml reads it back, ignoring the root name.
            XmlDocument doc = new XmlDocument();
            XmlElement menuzero = doc.CreateElement("menuzero");
            doc.AppendChild(menuzero);
            // Serializes from _Items, the same collection LoadMenuConfig rebuilds.
            grabNodesRecursively(_Items, doc, menuzero);
            return doc.OuterXml;
        }

        private void grabNodesRecursively(MenuItemCollection menuItems, XmlDocument doc, XmlElement parentNode)
        {
            foreach (MenuItem item in menuItems)
            {
                // Child elements are appended inside their parent's element, so nesting in the XML
                // mirrors SubItems nesting, and parseXml rebuilds Parent links from it.
                XmlElement node = doc.CreateElement("menuitem");
                parentNode.AppendChild(grabMenuAttributes(item, node));
                if (item.SubItems.Count > 0)
                {
                    grabNodesRecursively(item.SubItems, doc, node);
                }
            }
        }

        private XmlElement grabMenuAttributes(MenuItem item, XmlElement xmlitem)
        {
            //menu items
            if (item.ID != string.Empty)
            {
                // Empty values are left out so that, on reload, LoadMenuItemConfig keeps the
                // MenuItem defaults for them.
                xmlitem.SetAttribute("id", item.ID);
            }
            if (item.Label != string.Empty)
            {
                xmlitem.SetAttribute("label", item.Label);
            }
            if (item.LeftIcon != string.Empty)
            {
                xmlitem.SetAttribute("lefticon", item.LeftIcon);
            }
            if (item.LeftIconOver != string.Empty)
            {
                xmlitem.SetAttribute("lefticonover", item.LeftIconOver);
            }
            if (item.ToolTip != string.Empty)
            {
                xmlitem.SetAttribute("tooltip", item.ToolTip);
            }
            if (item.Url != string.Empty)
            {
                xmlitem.SetAttribute("url", item.Url);
            }
            if (item.KeyboardShortCut != string.Empty)
            {
                xmlitem.SetAttribute("keyboardshortcut", item.KeyboardShortCut);
            }
            // Written only when set, because LoadMenuItemConfig treats the attribute's mere
            // presence as disabled; the value itself is ignored.
            if (item.Disable)
            {
                xmlitem.SetAttribute("Disable", "disabled");
            }
            // Likewise written only for hidden items, since any Visable attribute hides the item
            // when read back.
            if (!item.Visable)
            {
                xmlitem.SetAttribute("Visable", "Invisable");
            }
            return xmlitem;
        }



        /// <summary>
        /// 追踪状态
        /// </summary>
        protected override void TrackViewState()
        {
            //子类可能要记录它的状态
            base.TrackViewState();

        }
    }
}
