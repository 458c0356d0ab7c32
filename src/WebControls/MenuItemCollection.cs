/*
 * Stores the child items of a MenuItem or a ToolBar, given as owner in the constructor. Add and
 * Insert hand each item to that owner, through AddSubMenu or parseItem, before storing it, and
 * throw when the owner is neither. The CollectionBase hooks reject any value that is not a
 * MenuItem.
 */
using System;
using System.Collections;
using System.Web.UI;


namespace CydeZo.Web.UI.WebControls
{
	/// <summary>
	/// MenuItemCollection.
	/// 菜单项所包含的子菜单的集合
	/// </summary>
	[PersistenceMode(PersistenceMode.InnerDefaultProperty)]
	public sealed class MenuItemCollection:CollectionBase
	{
		/// <summary>
		/// Typed as object because the owner may be a MenuItem or a ToolBar; its type is tested on
		/// each Add and Insert.
		/// </summary>
		private object _MenuItemCollection_Parent;

		/// <summary>
		/// 构造方法
		/// </summary>
		/// <param name="pParent"></param>
		public MenuItemCollection(object pParent)
		{
			this._MenuItemCollection_Parent=pParent;
		}
		
		/// <summary>
		/// 用来添加主菜单或下级菜单的方法
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public int Add(MenuItem value)
		{
			//工具栏中可以调用，将子菜单追加到父菜单之下。
			if (this._MenuItemCollection_Parent is MenuItem)
				((MenuItem)_MenuItemCollection_Parent).AddSubMenu(value);
			//窗体中可以调用，将菜单加到工具栏下。 
			else if (this._MenuItemCollection_Parent is ToolBar)
			{
				((ToolBar)_MenuItemCollection_Parent).parseItem(value);
				// The toolbar branch stores and returns here; the MenuItem branch falls through to
				// the store below.
				return base.List.Add(value);
			}
			else
				throw new Exception("找不到本菜单的父节点!");
			return base.List.Add(value);
		}

		/// <summary>
		/// 判断集合中是否包含对应参数的菜单项
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public bool Contains(MenuItem value)
		{
			return base.List.Contains(value);
		}

		/// <summary>
		/// 获取对应参数的菜单在集合中的位置
		/// </summary>
		public int IndexOf(MenuItem value)
		{
			return base.List.IndexOf(value);
		}

		/// <summary>
		/// 插入一个菜单项
		/// </summary>
		/// <param name="index"></param>
		/// <param name="value"></param>
		public void Insert(int index, MenuItem value)
		{
			if (this._MenuItemCollection_Parent is MenuItem)
			{
				((MenuItem)_MenuItemCollection_Parent).AddSubMenu(value);
				base.List.Insert(index,value);
				return;
			}
			if(this._MenuItemCollection_Parent is ToolBar)
			{
				((ToolBar)_MenuItemCollection_Parent).parseItem(value);
				base.List.Insert(index,value);
				return;
			}
			throw new Exception("找不到本菜单的父节点!");
		}

		/// <summary>
		/// 移除一个菜单项
		/// </summary>
		/// <param name="value"></param>
		public void Remove(MenuItem value)
		{
			// Only takes the item out of the list; its Parent and ToolBar reference stay set.
			base.List.Remove(value);
		}

		/// <summary>
		/// 获取或者设置本集合中的某项菜单
		/// </summary>
		public MenuItem this[int index]
		{
			get{return (MenuItem)base.List[index];}
			// Assignment here runs only the type checks, not AddSubMenu or parseItem, so the new
			// item's links stay as they were.
			set{base.List[index] = value;}
		}
		
		/// <summary>
		/// 如果菜单的类型不是MenuItem类型，则触发此事件判断错误发生在什么地方。
		/// </summary>
		protected override void OnInsert(int index, object value)
		{
			// Type.GetType with a namespace-qualified name searches the calling assembly, so this
			// resolves MenuItem from this library; a value of any other type throws before it is
			// stored.
			if (value.GetType() != Type.GetType("CydeZo.Web.UI.WebControls.MenuItem"))
			{
				throw new System.ArgumentException("参数（非ＭenuItem数据类型）");
			}
		}

		/// <summary>
		/// 如果菜单的类型不是MenuItem类型，则触发此事件判断错误发生在什么地方。
		/// </summary>
		protected override void OnRemove(int index, object value)
		{
			if (value.GetType() != Type.GetType("CydeZo.Web.UI.WebControls.MenuItem"))
			{
				throw new System.ArgumentException("参数（非ＭenuItem数据类型）");
			}
		}

		/// <summary>
		/// 如果菜单的类型不是MenuItem类型，则触发此事件判断错误发生在什么地方。
		/// </summary>
		protected override void OnSet(int index, object oldValue, object newValue)
		{
			if (newValue.GetType() != Type.GetType("CydeZo.Web.UI.WebControls.MenuItem"))
			{
				throw new System.ArgumentException("值（非ＭenuItem数据类型）");
			}
		}

		/// <summary>
		/// 如果菜单的类型不是MenuItem类型，则触发此事件判断错误发生在什么地方。
		/// </summary>
		protected override void OnValidate(object value)
		{
			if (value.GetType() != Type.GetType("CydeZo.Web.UI.WebControls.MenuItem"))
			{
				throw new System.ArgumentException("参数（非ＭenuItem数据类型）");
			}
		}
	}
}
