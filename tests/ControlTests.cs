/*
 * Unit tests that drive ToolBar and MSMenu the way a page would. Menus are either built in code
 * with MenuItem objects or bound from an XML template. The tests then check the rendered HTML,
 * postback event routing, view-state round trips and keyboard-shortcut scripts. Every control is
 * first given the ID "m" and placed on a Page, so the asserted client ids and postback arguments
 * all use "m".
 */
using System;
using System.Collections;
using System.IO;
using System.Web.UI;
using System.Xml;
using CydeZo.Web.UI.WebControls;
using Xunit;

public class ControlTests
{
    /// <summary>
    /// Template whose {0} slot takes attributes for the control element. The menu has three
    /// top-level items: file, help, and gone, which is marked Visable='no'. Under file, open sits
    /// at SubItems[0] and recent at SubItems[1], and r1 sits under recent, so r1 is
    /// Items[0].SubItems[1].SubItems[0].
    /// </summary>
    const string Xml = "<toolbar><control {0}/><menu>"
        + "<menuitem id='file' label='File'><menuitem id='open' label='Open' keyboardshortcut='MSPCTRL,O'/>"
        + "<menuitem id='recent' label='Recent'><menuitem id='r1' label='Report1'/></menuitem></menuitem>"
        + "<menuitem id='help' label='Help'/><menuitem id='gone' label='Gone' Visable='no'/></menu></toolbar>";

    // 控件放在页面上，如同页面所用
    static T OnPage<T>(T control) where T : ToolBar
    {
        // The asserts expect "m" as the postback target and as the prefix of client ids such as
        // m_MenuList1.
        control.ID = "m";
        new Page().Controls.Add(control);
        return control;
    }

    static string Render(Control control)
    {
        var sw = new StringWriter();
        // The HtmlTextWriter writes into the StringWriter, so the whole markup comes back as one
        // string.
        control.RenderControl(new HtmlTextWriter(sw));
        return sw.ToString();
    }

    static MenuItem Item(string id, string label)
    {
        var item = new MenuItem();
        item.ID = id;
        item.Label = label;
        return item;
    }

    static XmlDocument Doc(string controlAttributes)
    {
        var doc = new XmlDocument();
        // An empty argument leaves a bare control element with no attributes.
        doc.LoadXml(string.Format(Xml, controlAttributes));
        return doc;
    }

    [Fact]
    public void ToolBarRendersItemsSeparatorDropDownDisabledAndInvisible()
    {
        var bar = OnPage(new ToolBar());
        bar.ImagePath = "images";
        var save = Item("save", "Save");
        save.LeftIcon = "save";
        var edit = Item("edit", "Edit");
        edit.SubItems.Add(Item("copy", "Copy"));
        var locked = Item("locked", "Locked");
        locked.Disable = true;
        var hidden = Item("hidden", "Hidden");
        hidden.Visable = false;
        bar.Items.Add(save);
        bar.Items.Add(Item("sep", "menu"));
        bar.Items.Add(edit);
        // After three appends, index 3 is the end, so the order is save, sep, edit, locked,
        // hidden.
        bar.Items.Insert(3, locked);
        bar.Items.Add(hidden);
        string html = Render(bar);

        // The bare ImagePath "images" is expected under the Design/WebControls/ToolBar/ prefix.
        // Single quotes inside the script attributes are expected HTML-encoded as &#39;.
        Assert.Contains("src='Design/WebControls/ToolBar/images/save.gif'", html);
        Assert.Contains("Design/WebControls/ToolBar/images/nav_separator.gif", html);
        Assert.Contains("id=\"m_MenuList1\"", html);
        Assert.Contains("ToolBar_DoClick(this,&#39;m_Group0&#39;)", html);
        Assert.Contains("ToolBarMenu_mouseout(&#39;m_MenuList1&#39;)", html);
        Assert.Contains("ToolBarMenuItem_mouseout(&#39;m_Cells1&#39;,&#39;m_Group0&#39;,&#39;m&#39;,1)", html);
        Assert.Contains("__doPostBack(&#39;m&#39;,&#39;save&#39;)", html);
        Assert.Contains("__doPostBack(&#39;m&#39;,&#39;copy&#39;)", html);
        Assert.Contains("class=\"menuItemDisable\"", html);
        // The disabled item must not post back with its id, and the invisible item must not render
        // at all.
        Assert.DoesNotContain("&#39;locked&#39;", html);
        Assert.DoesNotContain("Hidden", html);
        // The non-generic IList path must reject anything that is not a MenuItem.
        Assert.Throws<ArgumentException>(() => ((IList)bar.Items).Add("not an item"));
    }

    [Fact]
    public void DataBindReadsXmlDocumentAndFileAndRefusesOtherSources()
    {
        var bar = OnPage(new ToolBar());
        // Attributes on the control element are expected to set ImagePath (prefixed, with a
        // trailing slash), EnableViewState and Width.
        bar.DataSource = Doc("imagepath='blue' Width='300px' EnableViewState='false'");
        bar.DataBind();
        Assert.Equal(new[] { "file", "help", "gone" }, Ids(bar.Items));
        Assert.Equal("r1", bar.Items[0].SubItems[1].SubItems[0].ID);
        // Visable='no' must read as false.
        Assert.False(bar.Items[2].Visable);
        Assert.Equal("Design/WebControls/ToolBar/blue/", bar.ImagePath);
        Assert.False(bar.EnableViewState);
        Assert.Equal(300, bar.Width.Value);

        // A string DataSource is treated as a file path. The file is deleted right after DataBind,
        // so it only has to exist while binding.
        string path = Path.GetTempFileName();
        File.WriteAllText(path, string.Format(Xml, ""));
        var fromFile = OnPage(new ToolBar());
        fromFile.DataSource = path;
        fromFile.DataBind();
        File.Delete(path);
        Assert.Equal("Report1", fromFile.Items[0].SubItems[1].SubItems[0].Label);

        // The setter rejects a source that is neither an XmlDocument nor a path.
        Assert.Throws<ArgumentException>(() => bar.DataSource = 42);
    }

    static int Count(string html, string tag)
    {
        // Splitting yields one more piece than there are matches. For example, "a<divb<div" splits
        // into 3 pieces, giving 2. Used to check that open and close tags balance.
        return html.Split(new[] { tag }, StringSplitOptions.None).Length - 1;
    }

    static string[] Ids(MenuItemCollection items)
    {
        var ids = new string[items.Count];
        for (int i = 0; i < ids.Length; i++)
            ids[i] = items[i].ID;
        return ids;
    }

    [Fact]
    public void PostBackRaisesMenuItemClickWithTheItemAtAnyDepth()
    {
        var bar = OnPage(new ToolBar());
        bar.DataSource = Doc("");
        bar.DataBind();
        MenuItem clicked = null;
        // The handler keeps the item carried in the event args.
        bar.MenuItemClick += (sender, e) => clicked = e.EventItem;
        ((IPostBackEventHandler)bar).RaisePostBackEvent("r1");
        // "r1" lies two levels deep, and Assert.Same demands the very instance held in the
        // collection.
        Assert.Same(bar.Items[0].SubItems[1].SubItems[0], clicked);
        ((IPostBackEventHandler)bar).RaisePostBackEvent("help");
        Assert.Equal("Help", clicked.Label);
    }

    /// <summary>
    /// Exposes the protected view-state methods so a test can move state between instances.
    /// </summary>
    class StateBar : ToolBar
    {
        public object Save() { return SaveViewState(); }
        public void Restore(object state) { LoadViewState(state); }
    }

    [Fact]
    public void MenusAreKeptInViewStateAsXml()
    {
        var first = OnPage(new StateBar());
        first.DataSource = Doc("");
        first.DataBind();
        object state = first.Save();

        var again = OnPage(new StateBar());
        // A fresh, unbound instance must rebuild the whole menu, including shortcut and
        // visibility, from the saved state alone.
        again.Restore(state);
        Assert.Equal(new[] { "file", "help", "gone" }, Ids(again.Items));
        Assert.Equal("MSPCTRL,O", again.Items[0].SubItems[0].KeyboardShortCut);
        Assert.False(again.Items[2].Visable);
        Assert.Contains("__doPostBack(&#39;m&#39;,&#39;r1&#39;)", Render(again));

        again.EnableViewState = false;
        // With view state off, nothing is saved.
        Assert.Null(again.Save());
    }

    [Fact]
    public void MSMenuRendersBarWithLeafAndDropDown()
    {
        var menu = OnPage(new MSMenu());
        menu.DataSource = Doc("Width='400px'");
        menu.DataBind();
        string html = Render(menu);
        Assert.Contains("src='Design/WebControls/ToolBar/js/toolbarmenu.js'", html);
        Assert.Contains("<div id='m'>", html);
        Assert.Contains(">File</td>", html);
        // File has children, so it is expected to open a group through MSMenu_loadGroup, while the
        // leaf help posts back directly on click.
        Assert.Contains("MSMenu_loadGroup(&#39;m_MSMenu_0&#39;,&#39;m&#39;,1,MSMenu_mOwner().item)", html);
        Assert.Contains("onclick=\"__doPostBack(&#39;m&#39;,&#39;help&#39;)\"", html);
        Assert.Contains("id=\"m_MenuList1\"", html);
        Assert.Contains("__doPostBack(&#39;m&#39;,&#39;open&#39;)", html);
        Assert.DoesNotContain("Gone", html);
        Assert.DoesNotContain("MSMenuOnChangeEvent", html);
    }

    [Fact]
    public void MSMenuContextMenuFollowsItsControl()
    {
        var menu = OnPage(new MSMenu());
        menu.DataSource = Doc("IsContextMenu='true' ContextControlID='area' ImagePath='blue'");
        menu.DataBind();
        string html = Render(menu);
        Assert.True(menu.IsContextMenu);
        // The context menu is expected to name its target control and hook mousedown.
        Assert.Contains("controlid='area'", html);
        Assert.Contains("onmousedown=\"MSMenu_CheckPostBackEvent(event,this);\"", html);
        Assert.Contains("__doPostBack(&#39;m&#39;,&#39;help&#39;)", html);
        Assert.Contains("Design/WebControls/ToolBar/blue/", menu.ImagePath);
        // Equal open and close counts show the nested markup is closed.
        Assert.Equal(Count(html, "<div"), Count(html, "</div>"));
        Assert.Equal(Count(html, "<table"), Count(html, "</table>"));

        var inPlace = OnPage(new MSMenu());
        // Set in code with no ContextControlID, so no controlid attribute is written.
        inPlace.IsContextMenu = true;
        inPlace.Items.Add(Item("x", "X"));
        Assert.DoesNotContain("controlid=", Render(inPlace));
    }

    [Fact]
    public void KeyboardShortCutWritesACheckThatClicksTheItem()
    {
        var bar = OnPage(new ToolBar());
        var refresh = Item("refresh", "Refresh");
        refresh.KeyboardShortCut = "MSPALT,MSPSHIFT,F5";
        bar.Items.Add(refresh);
        // "MSPALT,MSPSHIFT,F5" is expected to become keyCode 116 with alt and shift true and ctrl
        // false, clicking m_Cells0, the only item.
        Assert.Contains("(window.keyShorts = window.keyShorts || []).push(function(e){if(e.keyCode==116&&e.altKey==true&&e.shiftKey==true&&e.ctrlKey==false)"
            + "{ToolBarMenuItem_click(document.getElementById('m_Cells0'));return false;}});", Render(bar));

        var menu = OnPage(new MSMenu());
        menu.DataSource = Doc("");
        menu.DataBind();
        string html = Render(menu);
        // MSMenu is expected to emit a named execCall_m handler assigned to document.onkeydown.
        // The open item's "MSPCTRL,O" gives keyCode 79 with only ctrl true.
        Assert.Contains("function execCall_m(e){if(e.keyCode==79&&e.altKey==false&&e.shiftKey==false&&e.ctrlKey==true)"
            + "{ToolBarMenuItem_click(document.getElementById('m_Cells1'));return false;}}document.onkeydown = execCall_m;", html);

        var refused = OnPage(new ToolBar());
        var f13 = Item("f13", "F13");
        // An unrecognised key is expected to produce no shortcut script.
        f13.KeyboardShortCut = "F13";
        refused.Items.Add(f13);
        Assert.DoesNotContain("keyShorts", Render(refused));
    }
}
