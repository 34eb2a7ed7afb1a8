/*
 * Tests the archive pages as the admin user: adding, editing, listing, searching, querying and
 * deleting. The first instance creates the categories, cabinet, room and deliverer through their
 * add pages, and the static madeBase flag stops later instances from adding them again. Every name
 * ends in U so rows from other runs on the same database don't match. AddArchive fills the add
 * form in postback order, because the dependent lists fill only after earlier choices. Option
 * turns a shown text into the value to post, Row finds a grid row by text, and Search posts the
 * query form. Each test adds its own archives and checks which rows appear.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace Dangan.Tests;

/// <summary>Archives: system/dangan.aspx (list, search, delete), system/danganadd.aspx (add, edit), tbb.aspx (query).</summary>
[Collection("site")]
public class ArchiveTests
{
    // The categories, cabinet, room and deliverer the archives are filed under, made once through their add pages.
    static readonly string U = DateTime.Now.Ticks.ToString()[^7..];
    /// <summary>
    /// U is the last 7 digits of the current tick count. If the ticks end in 4512345, CatA is
    /// "文书4512345".
    /// </summary>
    static readonly string CatA = "文书" + U, CatB = "科技" + U, SmallA1 = "文书一" + U, SmallA2 = "文书二" + U, SmallB1 = "科技一" + U;
    static readonly string Cabinet = "一号柜" + U, Room = "R" + U, Deliverer = "交送" + U;
    /// <summary>
    /// Static, so it is shared by every instance; xUnit builds a new instance for each test.
    /// </summary>
    static bool madeBase;

    /// <summary>
    /// A fresh Browser for each test instance, signed in as admin before anything else runs.
    /// </summary>
    readonly Browser b;

    public ArchiveTests(SiteFixture site)
    {
        b = new Browser(site);
        b.Login("admin", "admin888");
        if (madeBase) return;
        AddThrough("system/fenleiadd.aspx", new() { ["txtbianhao"] = "A" + U, ["txtfenlei"] = CatA }, "成功保存分类信息");
        AddThrough("system/fenleiadd.aspx", new() { ["txtbianhao"] = "B" + U, ["txtfenlei"] = CatB }, "成功保存分类信息");
        // Each small category posts its big category's option value, so the add page is loaded
        // first for Option to read. AddThrough is then given null so it posts on that page.
        foreach (var (cat, small) in new[] { (CatA, SmallA1), (CatA, SmallA2), (CatB, SmallB1) })
        {
            b.Get("system/smallfenleiadd.aspx");
            AddThrough(null, new() { ["ddlfenlei"] = Option("ddlfenlei", cat), ["txtbianhao"] = small, ["txtsmallfenlei"] = small }, "成功保存小类信息");
        }
        AddThrough("system/anguiadd.aspx", new() { ["txtbianhao"] = "G" + U, ["txtanguiming"] = Cabinet }, "成功保存档案柜信息");
        AddThrough("system/guishiadd.aspx", new() { ["txtbianhao"] = Room }, "成功保存档案柜柜室号信息");
        AddThrough("system/zhigongadd.aspx", new() { ["userxm"] = Deliverer, ["txtsfcard"] = "110" + U }, "职工信息添加成功");
        madeBase = true;
    }

    /// <summary>
    /// A null page posts on the current page. Button1 is set to the add button, and the saved
    /// message must appear or the test fails.
    /// </summary>
    void AddThrough(string page, Dictionary<string, string> fields, string saved)
    {
        if (page != null) b.Get(page);
        fields["Button1"] = "添加";
        b.Post(fields);
        Assert.Contains(saved, b.Html);
    }

    /// <summary>The value of the option showing <paramref name="text"/> in the current page's list <paramref name="select"/>.</summary>
    string Option(string select, string text)
    {
        // Non-greedy match over several lines (Singleline), so only the inner HTML of the list
        // with that exact name is kept.
        string list = Regex.Match(b.Html, "<select[^>]*name=\"" + select + "\"[^>]*>(.*?)</select>", RegexOptions.Singleline).Groups[1].Value;
        // The option text must match exactly, since it is escaped. The value is HTML-decoded
        // because it comes from an attribute.
        var m = Regex.Match(list, "<option[^>]*value=\"([^\"]*)\"[^>]*>" + Regex.Escape(text) + "</option>");
        Assert.True(m.Success, text + " not in " + select);
        return WebUtility.HtmlDecode(m.Groups[1].Value);
    }

    string Field(string name) => Browser.FormFields(b.Html)[name];

    /// <summary>Files an archive through danganadd.aspx as a person does; returns the number the page showed.</summary>
    string AddArchive(string name, string cat, string small, bool delivered = false)
    {
        // The page fills in a new archive number before saving, and that number is returned.
        b.Get("system/danganadd.aspx");
        string bh = Field("txtbianhao");
        // The deliverer list is not on the page until the delivered kind is chosen.
        Assert.DoesNotContain("ddljiaosong", b.Html);
        // Posts back with rbllb$1 as the event target, which makes the page show ddljiaosong.
        if (delivered) b.Post(new() { ["rbllb"] = "1" }, "rbllb$1");
        // Picking the category posts back so the small-category list fills. It must come before
        // the dictionary below reads ddlsmallfenlei.
        b.Post(new() { ["ddlfenlei"] = Option("ddlfenlei", cat) }, "ddlfenlei");
        var f = new Dictionary<string, string>
        {
            ["txtdangan"] = name, ["ddlsmallfenlei"] = Option("ddlsmallfenlei", small), ["ddlangui"] = Option("ddlangui", Cabinet),
            ["ddlguishi"] = Option("ddlguishi", Room), ["ddlfuzeren"] = Option("ddlfuzeren", "系统管理员"), ["Button1"] = "添加",
        };
        if (delivered) f["ddljiaosong"] = Option("ddljiaosong", Deliverer);
        b.Post(f);
        Assert.Contains("档案信息添加成功", b.Html);
        return bh;
    }

    /// <summary>The grid's row that shows <paramref name="text"/>, or null.</summary>
    string Row(string text) => Regex.Matches(b.Html, "<tr.*?</tr>", RegexOptions.Singleline).Select(m => m.Value).FirstOrDefault(r => r.Contains(text));

    /// <summary>
    /// Mutates the caller's fields. With a category, it first posts the category change so the
    /// small-category option exists, then posts the query and returns the result page.
    /// </summary>
    string Search(Dictionary<string, string> fields, string page = "system/dangan.aspx", string cat = null, string small = null)
    {
        b.Get(page);
        if (cat != null)
        {
            b.Post(new() { ["ddlfenlei"] = Option("ddlfenlei", cat) }, "ddlfenlei");
            fields["ddlsmallfenlei"] = Option("ddlsmallfenlei", small);
        }
        fields["ButtonSel"] = "查询";
        return b.Post(fields);
    }

    [Fact]
    public void Add_list_and_edit_keeping_the_number()
    {
        string bh0 = AddArchive("合同甲" + U, CatA, SmallA1);
        string bh1 = AddArchive("合同乙" + U, CatB, SmallB1, delivered: true);

        b.Get("system/dangan.aspx");
        string row0 = Row("合同甲" + U), row1 = Row("合同乙" + U);
        Assert.Contains(bh0, row0);
        Assert.Contains(CatA, row0);
        Assert.Contains(SmallA1, row0);
        Assert.DoesNotContain(Deliverer, row0);
        Assert.Contains(bh1, row1);
        Assert.Contains(Deliverer, row1);

        // Takes the archive id from the edit link in the row.
        string id = Regex.Match(row0, "danganadd.aspx\\?id=(\\d+)").Groups[1].Value;
        b.Get("system/danganadd.aspx?id=" + id);
        Assert.Equal(bh0, Field("txtbianhao"));
        Assert.Equal("合同甲" + U, Field("txtdangan"));
        // Only the name gets a new value, and the number is expected to stay bh0.
        b.Post(new() { ["txtdangan"] = "合同丙" + U, ["Button2"] = "修改" });
        Assert.Contains("档案信息修改成功", b.Html);

        b.Get("system/dangan.aspx");
        Assert.Null(Row("合同甲" + U));
        Assert.Contains(bh0, Row("合同丙" + U));
        Assert.Contains(SmallA1, Row("合同丙" + U));
    }

    [Fact]
    public void Refuses_a_missing_category_and_a_duplicate_number()
    {
        b.Get("system/danganadd.aspx");
        b.Post(new() { ["txtdangan"] = "无类" + U, ["Button1"] = "添加" });
        Assert.Contains("所属分类必须选择", b.Html);

        string taken = AddArchive("重号甲" + U, CatA, SmallA1);
        AddArchive("重号乙" + U, CatA, SmallA1);
        Search(new() { ["txtdangan"] = "重号乙" + U });
        b.Get("system/danganadd.aspx?id=" + Regex.Match(Row("重号乙" + U), "id=(\\d+)").Groups[1].Value);
        // Gives the second archive the first one's number, which must be refused and left unsaved.
        b.Post(new() { ["txtbianhao"] = taken, ["Button2"] = "修改" });
        Assert.Contains("档案编号和系统中重复", b.Html);
        Search(new() { ["txtdangan"] = "重号乙" + U });
        Assert.DoesNotContain(taken, Row("重号乙" + U));

        // A session that expired while the form was open saves nothing.
        b.Get("system/danganadd.aspx");
        // Expiring every cookie for the site drops the session before the form is posted.
        foreach (Cookie c in b.Cookies.GetCookies(b.Url)) c.Expired = true;
        b.Post(new() { ["txtdangan"] = "过期" + U, ["ddlfenlei"] = Option("ddlfenlei", CatA), ["ddlangui"] = Option("ddlangui", Cabinet),
            ["ddlguishi"] = Option("ddlguishi", Room), ["ddlfuzeren"] = Option("ddlfuzeren", "系统管理员"), ["Button1"] = "添加" });
        // The page answers an expired session with a script that moves the top window to
        // Default.aspx.
        Assert.Contains("window.top.location = '/Default.aspx'", b.Html);
        b.Login("admin", "admin888");
        Search(new() { ["txtdangan"] = "过期" + U });
        Assert.Null(Row("过期" + U));
    }

    [Fact]
    public void Searches_by_name_category_and_date()
    {
        AddArchive("检索" + U + "一", CatA, SmallA1);
        AddArchive("检索" + U + "二", CatA, SmallA2);
        AddArchive("检索" + U + "三", CatB, SmallB1);

        Search(new() { ["txtdangan"] = "检索" + U + "二" });
        Assert.NotNull(Row("检索" + U + "二"));
        Assert.Null(Row("检索" + U + "一"));

        Search(new(), cat: CatA, small: SmallA2);
        Assert.NotNull(Row("检索" + U + "二"));
        Assert.Null(Row("检索" + U + "一"));
        Assert.Null(Row("检索" + U + "三"));

        // Today to tomorrow covers all three archives just added; a range in 2000 covers none.
        string today = DateTime.Now.ToString("yyyy-MM-dd"), tomorrow = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
        Search(new() { ["txtdangan"] = "检索" + U, ["txtshijian1"] = today, ["txtshijian2"] = tomorrow });
        Assert.Equal(3, new[] { "一", "二", "三" }.Count(n => Row("检索" + U + n) != null));
        Search(new() { ["txtdangan"] = "检索" + U, ["txtshijian1"] = "2000-01-01", ["txtshijian2"] = "2000-12-31" });
        Assert.Equal(0, new[] { "一", "二", "三" }.Count(n => Row("检索" + U + n) != null));
    }

    [Fact]
    public void Query_page_searches_by_category()
    {
        AddArchive("查询一" + U, CatB, SmallB1);
        AddArchive("查询二" + U, CatA, SmallA1);
        // tbb.aspx takes the same category and small-category postback as the list page.
        Search(new(), "tbb.aspx", CatB, SmallB1);
        Assert.NotNull(Row("查询一" + U));
        Assert.Null(Row("查询二" + U));
    }

    [Fact]
    public void Deletes_by_row_and_by_check()
    {
        // The delete prompt is on the page before any archive is added.
        Assert.Contains("确定删除吗", b.Get("system/dangan.aspx"));
        AddArchive("删除" + U + "一", CatA, SmallA1);
        AddArchive("删除" + U + "二", CatA, SmallA1);
        Search(new() { ["txtdangan"] = "删除" + U });
        Assert.NotNull(Row("删除" + U + "二"));

        // Deletes row 0 of the filtered grid, which the test expects to be archive 一.
        b.Post(eventTarget: "gdv", eventArgument: "Delete$0");
        Assert.Null(Row("删除" + U + "一"));
        Assert.NotNull(Row("删除" + U + "二"));

        string box = Browser.CheckBoxName(Row("删除" + U + "二"));
        // Ticks the second row's check box and posts with LinkButton1 as the event target.
        b.Post(new() { [box] = "on" }, "LinkButton1");
        Assert.Contains("成功删除所选记录", b.Html);
        Search(new() { ["txtdangan"] = "删除" + U });
        Assert.Null(Row("删除" + U + "二"));
    }
}
