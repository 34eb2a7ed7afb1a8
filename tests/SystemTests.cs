/*
 * Exercises the system pages as the administrator and as a limited user. It covers the settings
 * form and the IP restriction it sets, password change, adding, editing, locking, deleting and
 * exporting administrators, the role list, the menu tree and paging. Administrators get names from
 * Unique, are created by AddAdmin and found by exact cell text through Row; Act ticks their check
 * boxes. Each action is posted back as a GridView, link-button or tree event with Browser.Post.
 */
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Dangan.Tests;

/// <summary>System pages: settings, password, administrators, roles, menus.</summary>
[Collection("site")]
public class SystemTests
{
    readonly SiteFixture site;
    public SystemTests(SiteFixture site)
    {
        this.site = site;
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance); // the export is sent as charset GB2312
    }

    /// <summary>
    /// The first 8 hex digits of a new Guid follow the prefix, as in p3f9a0c21.
    /// </summary>
    static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N")[..8];

    Browser Admin()
    {
        var b = new Browser(site);
        b.Login("admin", "admin888");
        return b;
    }

    /// <summary>
    /// Role value 1 is used unless another is given. Both password boxes get the same value, and
    /// success is asserted at once.
    /// </summary>
    static void AddAdmin(Browser b, string name, string pwd = "pass123", string role = "1")
    {
        b.Get("system/manageadd.aspx");
        b.Post(new() { ["xm"] = name, ["userxm"] = "测试" + name, ["pwd1"] = pwd, ["pwd2"] = pwd, ["ddljueseid"] = role, ["Button1"] = "添加" });
        Assert.Contains("管理员信息添加成功", b.Html);
    }

    /// <summary>The administrators list, newest first (the id header clicked once turns the default ID order round).</summary>
    static void ListNewestFirst(Browser b)
    {
        b.Get("system/manage.aspx");
        // The sort command on the ID column is fired as a postback on the freshly loaded list.
        b.Post(eventTarget: "gdv", eventArgument: "Sort$ID");
    }

    static List<string> Rows(string html) => Browser.GridRows(html);

    /// <summary>
    /// Matching the text between &gt; and &lt; only hits a cell whose whole content is that text.
    /// Single fails if no row or several rows match.
    /// </summary>
    static string Row(string html, string text) => Rows(html).Single(r => r.Contains(">" + text + "<"));

    static string Box(string row) => Browser.CheckBoxName(row);

    static void Act(Browser b, string[] names, string target)
    {
        var fields = new Dictionary<string, string>();
        // Each name's row yields its check box name, which is ticked with on. The target link then
        // fires once with all of them.
        foreach (var n in names) fields[Box(Row(b.Html, n))] = "on";
        b.Post(fields, eventTarget: target);
    }

    [Fact]
    public void SettingsAreSavedAndReadBack_AndTheIpSettingRefusesOtherAddresses()
    {
        var b = Admin();
        b.Get("system/config.aspx");
        var before = Browser.FormFields(b.Html);
        Assert.Equal("档案管理中心", before["danwei"]);
        try
        {
            // saved by UpdatePanel1's partial postback, as the page's script sends it
            b.Post(new() { ["ScriptManager1"] = "UpdatePanel1|Button1", ["__ASYNCPOST"] = "true", ["danwei"] = "测试单位", ["tel"] = "010-7654321", ["ipconfig"] = "10.9.8|127.0.0.*", ["Button1"] = "保存" },
                header: "X-MicrosoftAjax: Delta=true");
            // A partial postback answers in the ASP.NET AJAX delta format, so the UpdatePanel1
            // marker shows the async path was taken.
            Assert.Contains("|updatePanel|UpdatePanel1|", b.Html);
            Assert.Contains("系统设置修改成功", b.Html);
            b.Get("system/config.aspx");
            // Reloading the page shows the values were stored, not just echoed by the postback.
            Assert.Contains("value=\"测试单位\"", b.Html);
            Assert.Contains("value=\"010-7654321\"", b.Html);
            Assert.Contains("value=\"10.9.8|127.0.0.*\"", b.Html);

            var other = new Browser(site);
            Assert.Contains("您的IP被限制登录系统", other.Login("admin", "admin888", "X-Forwarded-For: 10.1.2.3"));
            other.Login("admin", "admin888", "X-Forwarded-For: 127.0.0.9");
            Assert.EndsWith("main.aspx", other.Url.AbsolutePath);
        }
        finally
        {
            // The original values are posted back with a full postback even when a check above
            // failed, so later tests see the seeded settings.
            b.Get("system/config.aspx");
            b.Post(new() { ["danwei"] = before["danwei"], ["tel"] = before["tel"], ["ipconfig"] = before["ipconfig"], ["Button1"] = "保存" });
        }
        // Reached only when the checks passed; it confirms the restore.
        Assert.Contains("系统设置修改成功", b.Html);
    }

    [Fact]
    public void PasswordIsChangedAndThenLogsIn_AWrongOldPasswordIsRefused()
    {
        string name = Unique("p");
        // A separate administrator is used so that changing its password leaves the shared admin
        // login alone.
        AddAdmin(Admin(), name, "old123");
        var u = new Browser(site);
        u.Login(name, "old123");
        u.Get("system/changepwd.aspx");
        // The password page shows the logged-in login name.
        Assert.Contains(">" + name + "<", u.Html);
        u.Post(new() { ["txtoldpwd"] = "wrong1", ["txtpwd"] = "new456", ["txtpwd1"] = "new456", ["Button1"] = "修改" });
        Assert.Contains("原密码输入不正确", u.Html);
        u.Post(new() { ["txtoldpwd"] = "old123", ["txtpwd"] = "new456", ["txtpwd1"] = "new456", ["Button1"] = "修改" });
        Assert.Contains("密码修改成功", u.Html);
        Assert.Contains(">修改密码<", u.Get("left.aspx"));   // still logged in with the new password

        var again = new Browser(site);
        // A new browser shows the stored password changed: the old one is refused and the new one
        // logs in.
        Assert.Contains("用户名或密码错误", again.Login(name, "old123"));
        again.Login(name, "new456");
        Assert.EndsWith("main.aspx", again.Url.AbsolutePath);
    }

    [Fact]
    public void AdministratorsAreAddedAndEdited_ADuplicateNameIsRefused()
    {
        var b = Admin();
        string a1 = Unique("a"), a2 = Unique("a"), a3 = Unique("a");
        AddAdmin(b, a1);
        AddAdmin(b, a2);
        b.Get("system/manageadd.aspx");
        // Posting a held name with no full name shows both the duplicate check and the
        // required-field message in one response.
        b.Post(new() { ["xm"] = a1, ["Button1"] = "添加" });
        Assert.Contains("用户名称和系统中重复", b.Html);
        Assert.Contains("姓名不能为空", b.Html); // RequiredFieldValidator2 on the empty userxm
        foreach (System.Net.Cookie c in b.Cookies.GetAllCookies()) c.Expired = true; // the session ran out
        b.Post(new() { ["xm"] = a3, ["userxm"] = a3, ["Button1"] = "添加" });
        // Without a session, the page answers with the top-level redirect script. The name a3 is
        // never saved, as checked after logging in again.
        Assert.Contains("window.top.location = '/Default.aspx'", b.Html);
        // The same browser logs in again and gets a new session.
        b.Login("admin", "admin888");

        ListNewestFirst(b);
        Assert.Contains("测试" + a2, Row(b.Html, a2));
        Assert.DoesNotContain(">" + a3 + "<", b.Html);
        // The id comes from a1's edit link in the list.
        string id = Regex.Match(Row(b.Html, a1), "manageadd.aspx\\?id=(\\d+)").Groups[1].Value;
        b.Get("system/manageadd.aspx?id=" + id);
        Assert.Contains("value=\"" + a1 + "\"", b.Html);
        // Renaming a1 to a2's name is refused. The next post, made on the refused page, sets the
        // name back and gives a new full name.
        b.Post(new() { ["xm"] = a2, ["Button2"] = "修改" });
        Assert.Contains("用户名称和系统中重复", b.Html);
        b.Post(new() { ["xm"] = a1, ["userxm"] = "改后姓名", ["Button2"] = "修改" });
        Assert.Contains("管理员信息修改成功", b.Html);
        ListNewestFirst(b);
        Assert.Contains(">改后姓名<", Row(b.Html, a1));
    }

    [Fact]
    public void CheckedAdministratorsAreLockedAndCannotLogIn_ThenUnlocked()
    {
        var b = Admin();
        string a1 = Unique("l"), a2 = Unique("l");
        AddAdmin(b, a1);
        AddAdmin(b, a2);
        ListNewestFirst(b);
        // Both rows are ticked and the lock link is fired in one postback.
        Act(b, new[] { a1, a2 }, "LBsuo");
        Assert.Contains("成功锁定所选记录", b.Html);
        ListNewestFirst(b);
        // The match includes the page name and its query, so prefixing system/ gives a
        // site-relative path.
        b.Get("system/" + Regex.Match(Row(b.Html, a1), "manageadd.aspx\\?id=\\d+").Value);
        b.Post(new() { ["Button2"] = "修改" }); // the edit form keeps the lock
        ListNewestFirst(b);
        // Both rows show Y, so the unchanged edit did not clear a1's lock.
        Assert.Contains(">Y<", Row(b.Html, a1));
        Assert.Contains(">Y<", Row(b.Html, a2));
        Assert.Contains("您的账号被锁定", new Browser(site).Login(a1, "pass123"));

        // Act works on the list still held in b.Html from the last ListNewestFirst.
        Act(b, new[] { a1, a2 }, "LBjie");
        Assert.Contains("成功解锁定所选记录", b.Html);
        var u = new Browser(site);
        u.Login(a1, "pass123");
        Assert.EndsWith("main.aspx", u.Url.AbsolutePath);
    }

    [Fact]
    public void AdministratorsAreDeletedOneByOneAndChecked_NoneCheckedIsRefused()
    {
        var b = Admin();
        string a1 = Unique("d"), a2 = Unique("d"), a3 = Unique("d");
        foreach (var n in new[] { a1, a2, a3 }) AddAdmin(b, n);
        ListNewestFirst(b);
        // With nothing ticked, the bulk delete is refused.
        b.Post(eventTarget: "lbdel");
        Assert.Contains("您至少要选择一条记录", b.Html);

        ListNewestFirst(b);
        // The Delete command index is the row's position among the data rows.
        b.Post(eventTarget: "gdv", eventArgument: "Delete$" + Rows(b.Html).IndexOf(Row(b.Html, a1)));
        // The answer to the delete is the list itself, so it is checked without reloading.
        Assert.DoesNotContain(">" + a1 + "<", b.Html);
        Assert.Contains(">" + a2 + "<", b.Html);
        // Act uses the list returned by the single delete.
        Act(b, new[] { a2, a3 }, "lbdel");
        Assert.Contains("成功删除所选记录", b.Html);
        ListNewestFirst(b);
        Assert.DoesNotContain(">" + a2 + "<", b.Html);
        Assert.DoesNotContain(">" + a3 + "<", b.Html);
    }

    [Fact]
    public void AdministratorsAreExportedToExcel()
    {
        var b = Admin();
        string a1 = Unique("e"), a2 = Unique("e");
        AddAdmin(b, a1);
        AddAdmin(b, a2);
        ListNewestFirst(b);
        // The answer to this link is still HTML, so rows are read from it.
        b.Post(eventTarget: "LinkButton2");
        Assert.Equal("application/vnd.ms-excel", b.ContentType);
        // a1 was added with the default role value 1, and its row must show that role's name.
        Assert.Contains(">超级管理员<", Row(b.Html, a1));
        Assert.Contains(">测试" + a2 + "<", Row(b.Html, a2));
    }

    [Fact]
    public void ALimitedRoleSeesNoDeleteColumn()
    {
        var u = new Browser(site);
        u.Login("user1", "user888");
        // user1 can open the list and its edit links, but gets no delete command, check boxes or
        // bulk-delete link.
        u.Get("system/manage.aspx");
        Assert.Contains(">admin<", u.Html);
        Assert.Contains("manageadd.aspx?id=", u.Html);
        Assert.DoesNotContain("Delete$", u.Html);
        Assert.DoesNotContain("CheckBox1", u.Html);
        Assert.DoesNotContain("删除所选", u.Html);

        var b = Admin();
        b.Get("system/manage.aspx");
        // The admin sees the Delete command on the same page, so its absence above depends on the
        // role.
        Assert.Contains("Delete$", b.Html);
    }

    [Fact]
    public void RolesAreListedSortedAndDeleted_DeletingNoneCheckedIsRefused()
    {
        var b = Admin();
        b.Get("system/juese.aspx");
        // The delete confirmation is present on the first load, not only after a postback.
        Assert.Contains("确定删除吗", b.Html); // asked before the first bulk delete too
        var rows = Rows(b.Html);
        Assert.Contains(">超级管理员<", rows[0]);
        Assert.Contains(">档案员<", rows[1]);
        // Sorting on ID puts a different role first.
        b.Post(eventTarget: "gdv", eventArgument: "Sort$ID");
        Assert.Contains(">查询员<", Rows(b.Html)[0]);
        b.Post(eventTarget: "lbdel");
        Assert.Contains("您至少要选择一条记录", b.Html);

        b.Get("system/juese.aspx");
        // A role is deleted by its row index through the GridView command.
        b.Post(eventTarget: "gdv", eventArgument: "Delete$" + Rows(b.Html).FindIndex(r => r.Contains(">借阅员<")));
        Assert.DoesNotContain(">借阅员<", b.Html);
        string name = Unique("r");
        // Role value 4 is given to the new administrator before the bulk delete below.
        AddAdmin(b, name, role: "4");
        b.Get("system/juese.aspx");
        b.Post(new() { [Box(Row(b.Html, "查询员"))] = "on" }, eventTarget: "lbdel");
        Assert.Contains("成功删除所选记录", b.Html);
        var q = new Browser(site);
        q.Login(name, "pass123");
        Assert.DoesNotContain("system/juese.aspx", q.Get("left.aspx")); // an admin of a deleted role is no super admin
        b.Get("system/juese.aspx");
        Assert.DoesNotContain(">查询员<", b.Html);
        Assert.Contains(">档案员<", b.Html);
    }

    static void Select(Browser b, string text)
    {
        // The tree renders nodes as __doPostBack links with HTML-encoded quotes. The node's value
        // path is captured from the link whose text is the given name.
        var m = Regex.Match(b.Html, "__doPostBack\\(&#39;TreeView1&#39;,&#39;([^&]*)&#39;\\)[^>]*>" + text + "<");
        Assert.True(m.Success, text + " is not in the tree");
        // The script string doubles each backslash in the value path, so each pair becomes one
        // before the path is posted as the event argument.
        b.Post(eventTarget: "TreeView1", eventArgument: m.Groups[1].Value.Replace("\\\\", "\\"));
        // Selecting a node fills the name text box, which confirms the selection.
        Assert.Contains("value=\"" + text + "\"", b.Html);
    }

    [Fact]
    public void MenusAreAddedEditedAndDeleted_AParentWithChildrenIsNotDeleted()
    {
        var b = Admin();
        string top = Unique("菜单"), child = Unique("子菜单");
        b.Get("system/MenuGL.aspx");
        // An empty address and order 90 make a top-level menu.
        b.Post(new() { ["txtname"] = top, ["txturl"] = "", ["txtpx"] = "90", ["Button5"] = "添加顶级菜单" });
        Assert.Contains("添加成功", b.Html);
        b.Get("system/MenuGL.aspx");
        Select(b, top);
        // With top selected, this adds the child under it.
        b.Post(new() { ["txtname"] = child, ["txturl"] = "system/config.aspx", ["txtpx"] = "1", ["Button6"] = "添加子菜单" });
        Assert.Contains("添加成功", b.Html);

        b.Get("system/MenuGL.aspx");
        Select(b, child);
        Assert.Contains("value=\"system/config.aspx\"", b.Html);
        // After selection, the child's parent name shows in the page.
        Assert.Contains(">" + top + "<", b.Html);
        b.Post(new() { ["txtname"] = child + "改", ["Button7"] = "修改" });
        Assert.Contains("修改成功", b.Html);

        b.Get("system/MenuGL.aspx");
        Select(b, top);
        // Deleting a menu that still has a child is refused. The child is deleted first, then the
        // top menu.
        b.Post(new() { ["Button8"] = "删除" });
        Assert.Contains("不能删除有子菜单的菜单", b.Html);
        b.Get("system/MenuGL.aspx");
        Select(b, child + "改");
        b.Post(new() { ["Button8"] = "删除" });
        Assert.Contains("删除成功", b.Html);
        b.Get("system/MenuGL.aspx");
        Select(b, top);
        b.Post(new() { ["Button8"] = "删除" });
        Assert.Contains("删除成功", b.Html);
        b.Get("system/MenuGL.aspx");
        Assert.DoesNotContain(top, b.Html);
        Assert.DoesNotContain(child, b.Html);

        // menu ids of 500 and more, as the identity reaches them over time, are in the tree too
        b.Post(new() { ["txtname"] = top, ["txtpx"] = "91", ["Button5"] = "添加顶级菜单" });
        b.Get("system/MenuGL.aspx");
        Select(b, top);
        // Five hundred children are added under the selected top menu. Each post reuses the page
        // the previous one returned.
        for (int i = 0; i < 500; i++) b.Post(new() { ["txtname"] = child + i, ["txtpx"] = "1", ["Button6"] = "添加子菜单" });
        // The last child, number 499, must appear in the reloaded tree.
        Assert.Contains(">" + child + "499<", b.Get("system/MenuGL.aspx"));
    }

    [Fact]
    public void AdministratorsArePagedAcrossTwoPages()
    {
        var b = Admin();
        b.Get("system/manage.aspx");
        // fenye1_rec shows the total record count.
        int count = int.Parse(Regex.Match(b.Html, "id=\"fenye1_rec\">(\\d+)<").Groups[1].Value);
        // Administrators are added until there are 11; with 3 to begin with, 8 are added.
        for (int i = count; i < 11; i++) AddAdmin(b, Unique("g"));
        b.Get("system/manage.aspx");
        var first = Rows(b.Html);
        // The first page holds 10 rows, with admin first.
        Assert.Equal(10, first.Count);
        Assert.Contains(">admin<", first[0]);
        // The pager's next button is a named submit, posted as a clicked button.
        b.Post(new() { ["fenye1$btnNextPage"] = "下一页" });
        var second = Rows(b.Html);
        Assert.NotEmpty(second);
        Assert.DoesNotContain(second, r => r.Contains(">admin<"));
        // The page dropdown now marks page 2 as selected.
        Assert.Matches("<option selected=\"selected\" value=\"2\">", b.Html);
    }
}
