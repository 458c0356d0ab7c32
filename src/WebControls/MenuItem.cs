/*
 * Holds one menu entry's display settings, link target and keyboard shortcut, plus links to its
 * parent item and to the owning ToolBar. Each item owns a MenuItemCollection whose Add and Insert
 * call back into AddSubMenu, which sets the child's Parent and copies the ToolBar reference down
 * the subtree. GetKeyScript turns a leaf item's shortcut text into a client-side key test appended
 * to that ToolBar's script buffer, so the ToolBar reference must be in place before it runs.
 */
using System;
using System.ComponentModel;
using System.Web.UI;

namespace CydeZo.Web.UI.WebControls
{
	/// <summary>
	/// MenuItem.
	/// 每个菜单的所有属性
	/// </summary>
	[ParseChildren (true,"SubItems")]
	public sealed class MenuItem
	{
		private string _id;
		private string _label;
		private string _url;
		private string _LeftIcon;
		private string _LeftIconOver;
		private string _Description;
		private bool _visable;
		private bool _disable;
		private MenuItemCollection _subItems;
		private MenuItem _Parent;
		private string _KeyboardShortCut;
		/// <summary>
		/// ToolBar whose _strKeyScripts receives this item's shortcut script; it is filled in by
		/// AddSubMenu from the parent item.
		/// </summary>
		internal ToolBar _refParent;

		/// <summary>
		/// 构造函数
		/// </summary>
		public MenuItem()
		{
			_id = String.Empty;
			_label= String.Empty;
			_url= String.Empty;
			_LeftIcon=String.Empty;
			LeftIconOver=String.Empty;
			_Description = String.Empty;
			_KeyboardShortCut = String.Empty;
			_visable = true;
			_disable = false;
			// Passing this as owner makes the collection route each Add and Insert through
			// AddSubMenu.
			_subItems = new MenuItemCollection(this);
		}

		/// <summary>
		/// 设置菜单的编辑用名称
		/// </summary>
		[MergableProperty(false),ParenthesizePropertyName(true),Description("此菜单项的编辑名称，不能为空")]
		public string ID
		{
			get{return this._id;}
			set{this._id = value;}
		}

		/// <summary>
		/// 设置显示文字，如果值为（-）表示分隔线项
		/// </summary>
		[DefaultValue("TEXT"),Description("设置显示文字，如果值为（-）表示分隔线项"),Category("Appearance")]
		public string Label
		{
			get{return this._label;}
			set{this._label = value;}
		}

		/// <summary>
		/// 设置点击菜单时所转跳到的网址（或ＪＳ脚本），如果点击后需触发服务器端事件请保持此项为空值
		/// </summary>
		[DefaultValue(""),Category("Behavior"),Description("设置点击菜单时所转跳到的网址（或ＪＳ脚本），如果点击后需触发服务器端事件请保持此项为空值")]
		public string Url
		{
			get{return this._url;}
			set{this._url = value;}
		}

		/// <summary>
		/// 设置菜单的左边图标
		/// </summary>
		[DefaultValue(""),Description("设置菜单的左边图标"),Category("Appearance")]
		public string LeftIcon
		{
			get{return this._LeftIcon;}
			set{this._LeftIcon = value;}
		}

		/// <summary>
		/// 设置当鼠标停悬时所显示的菜单左边图标
		/// </summary>
		[Description("设置当鼠标停悬时所显示的菜单左边图标"),DefaultValue(""),Category("Appearance")]
		public string LeftIconOver
		{
			get
			{
				// Falls back to the normal icon, so an item with no hover icon shows the same
				// image on hover.
				if(_LeftIconOver!=string.Empty)
					return _LeftIconOver;
				else
					return _LeftIcon;
				 
			}
			set{this._LeftIconOver = value;}
		}

		/// <summary>
		/// 设置菜单的提示
		/// </summary>
		[DefaultValue(""),Category("Appearance"),Description("设置菜单的提示")]
		public string ToolTip
		{
			get{return this._Description;}
			set{this._Description = value;}
		}

		/// <summary>
		/// 设置菜单显示、隐藏的快捷键
		/// </summary>
		public string KeyboardShortCut
		{
			get{return this._KeyboardShortCut;}
			set{this._KeyboardShortCut = value;}
		}

		/// <summary>
		/// 设置菜单的显示、隐藏
		/// </summary>
		[DefaultValue("True"),Category("Appearance"),Description("设置菜单的显示、隐藏"),Browsable(false)]
		public bool Visable
		{
			get{return this._visable;}
			set{this._visable = value;}
		}
		
		/// <summary>
		/// 设置菜单项是否被禁用
		/// </summary>
		[DefaultValue("False"),Category("Appearance"),Description("设置菜单项是否被禁用"),Browsable(false)]
		public bool Disable
		{
			get{return this._disable;}
			set{this._disable = value;}
		}

		/// <summary>
		/// 设置所属菜单，如果_parent为空值则为顶级菜单，否则为某个菜单下的子菜单
		/// </summary>
		[PersistenceMode(PersistenceMode.InnerDefaultProperty)]
		public MenuItem Parent
		{
			get{return this._Parent;}
			set{this._Parent = value;}
		}
		
		/// <summary>
		/// 设置当前菜单项下的子菜单
		/// </summary>
		[Category("Data"),Description("设置当前菜单项下的子菜单")]
		public MenuItemCollection SubItems
		{
			get{return this._subItems;}
		}

		/// <summary>
		/// 查看此菜单下面是否有子菜单
		/// </summary>
		[Browsable(false)]
		internal bool HaveSubMenu
		{
			get{
				if (SubItems.Count>0)
					return true;
				else
					return false;
				  }
		}
		
		/// <summary>
		/// 添加下级菜单
		/// </summary>
		internal void AddSubMenu(MenuItem o)
		{
			o.Parent = this;
			// A child gets the reference only when it has none, and its children are then visited
			// recursively so every level receives it; nothing is copied while this item has none.
			if(this._refParent!=null && o._refParent==null)
			{	
				o._refParent = this._refParent;
				foreach(MenuItem chlidMenuItem in o.SubItems)
					o.AddSubMenu(chlidMenuItem);
			}
		}

		private bool HaveSubstr(string subStr,ref string src)
		{
			if(src.IndexOf(subStr)>=0)
			{
				// Removes every occurrence, so once all markers are stripped only the key part
				// remains.
				src = src.Replace(subStr,"");
				return true;
			}
			else
				return false;
		}

		private int GetFuncKey(string src)
		{
			/// F1--F12: 111+(F Part)
			int nI;
			// F1 to F12 map to key codes 112 to 123, so F5 gives 5+111=116; F0, F13 or F5X give
			// -1, the last through the swallowed conversion exception.
			if(src[0]!='F')
				return -1;
			src = src.Substring(1);
			nI=-1;
			try{nI = Convert.ToInt32(src);}catch{}
			if(nI<1||nI>12)
				return -1;
			else
				return nI+111;
		}

		internal void GetKeyScript(string strClientID)
		{
			// 辅助键: ALT, SHIFT, CONTROL
			bool bAlt,bShift,bCtrl;
			// 普通字符，功能键F1-F12
			string strKey;
			int nKey;
			// Items with sub menus, disabled items, separators (Label "-") and items without a
			// shortcut add no script.
			if(this.HaveSubMenu||this.Disable||this.Label==("-")||this.KeyboardShortCut==string.Empty)
				return;

			// KeyBoardShotCut是键盘上的快捷键, 由ALT,CONTROL,SHIFT,一个字符的ASCII或对应的键盘上编号组成
			// 在此方法中要对其分析并写入到客户端脚本, 客户端后面会用这些数据来关键监控菜单的弹出.

			// Delete this Content
			strKey = KeyboardShortCut.Replace("MSPALT,MSPSHIFT,MSPCTRL,","").ToUpper();
			// The combined sequence is removed first, so a shortcut with all three markers in that
			// order keeps no modifier flags, and one made only of that sequence comes out empty
			// here.
			if(strKey=="")
				return;
			// Example: "MSPCTRL,s" is upper-cased to "MSPCTRL,S", sets only bCtrl, and leaves "S",
			// which becomes key code 83.
			bAlt =HaveSubstr("MSPALT,",ref strKey);
			bShift = HaveSubstr("MSPSHIFT,",ref strKey);
			bCtrl = HaveSubstr("MSPCTRL,",ref strKey);
			nKey=-1;
			
			switch(strKey.Length)
			{
				case 0:
					return;
				
				case 1: // One Char
					// A single character uses its character code, which is the browser key code
					// for upper-cased letters and digits.
					nKey = Convert.ToInt32(strKey[0]);
					break;

				default:
					nKey = GetFuncKey(strKey);
					break;
			}

			if(nKey==-1)
				return;
			// This is the script the server is sent to client, where it will be run for the event

			// Add Function Head
			_refParent._strKeyScripts.Append("if(e.keyCode==");
			// Add keyCode
			_refParent._strKeyScripts.Append(nKey.ToString());
			// Add Alt
			_refParent._strKeyScripts.Append("&&e.altKey==");
			_refParent._strKeyScripts.Append(bAlt?"true":"false");
			// Add Shift
			_refParent._strKeyScripts.Append("&&e.shiftKey==");
			_refParent._strKeyScripts.Append(bShift?"true":"false");
			// Add Ctrl
			_refParent._strKeyScripts.Append("&&e.ctrlKey==");
			_refParent._strKeyScripts.Append(bCtrl?"true":"false");
			// Add 
			_refParent._strKeyScripts.Append("){");
			// Add Function Content
 			_refParent._strKeyScripts.Append("ToolBarMenuItem_click(document.getElementById('"+strClientID+"'));");
			// Returning after a match stops later tests in the same buffer from running, so the
			// first matching item wins.
			_refParent._strKeyScripts.Append("return false;");
			// Add Function end
			_refParent._strKeyScripts.Append("}");
		}

		
	}
}
