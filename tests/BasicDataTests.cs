using System.Text.RegularExpressions;
using Xunit;

namespace Dangan.Tests;

/// <summary>Basic data: big and small categories, cabinets and cabinet rooms (system/fenlei, smallfenlei, angui, guishi and their add pages).</summary>
[Collection("site")]
public class BasicDataTests
{
    readonly SiteFixture site;
    public BasicDataTests(SiteFixture site) { this.site = site; }

    Browser Admin()
    {
        var b = new Browser(site);
        b.Login("admin", "admin888");
        return b;
    }

    static string Tag() => Guid.NewGuid().ToString("N")[..6];

    /// <summary>The index of the list's row that shows <paramref name="text"/> in a cell, -1 when none does.</summary>
    static int Row(string html, string text) => Rows(html).FindIndex(r => r.Contains(">" + text + "<"));

    static List<string> Rows(string html) => Browser.GridRows(html);

    static string Add(Browser b, string page, string[] fields, string[] values)
    {
        b.Get("system/" + page + "add.aspx");
        var form = fields.Zip(values).ToDictionary(p => p.First, p => p.Second);
        form["Button1"] = "添加";
        return b.Post(form);
    }

    /// <summary>The steps every pair shares: adds one and two (and is refused <paramref name="refused"/>), gives one the number
    /// <paramref name="renumber"/> on its edit page, sees both listed sorted by number both ways, deletes one by its row and two by its check box.
    /// The last value of a row is what the list shows of it.</summary>
    static void Pair(Browser b, string page, string sort, string[] fields, string[] one, string[] two, string[] refused, string refusal, string renumber)
    {
        Assert.Contains("成功保存", Add(b, page, fields, one));
        Assert.Contains("成功保存", Add(b, page, fields, two));
        Assert.Contains(refusal, Add(b, page, fields, refused));

        b.Get("system/" + page + ".aspx");
        string edit = Regex.Match(Rows(b.Html)[Row(b.Html, one[^1])], "href=\"(" + page + "add\\.aspx\\?id=\\d+)\"").Groups[1].Value;
        b.Get("system/" + edit);
        Assert.Contains("修改成功", b.Post(new() { ["txtbianhao"] = renumber, ["Button2"] = "修改" }));
        string first = fields.Length == 1 ? renumber : one[^1], second = two[^1];

        b.Get("system/" + page + ".aspx");
        b.Post(eventTarget: "gdv", eventArgument: "Sort$" + sort);
        Assert.InRange(Row(b.Html, second), 0, Row(b.Html, first) - 1);
        b.Post(eventTarget: "gdv", eventArgument: "Sort$" + sort);
        Assert.InRange(Row(b.Html, first), 0, Row(b.Html, second) - 1);

        b.Post(eventTarget: "gdv", eventArgument: "Delete$" + Row(b.Html, first));
        Assert.Equal(-1, Row(b.Html, first));
        string box = Browser.CheckBoxName(Rows(b.Html)[Row(b.Html, second)]);
        Assert.Contains("成功删除所选记录", b.Post(new() { [box] = "on" }, eventTarget: "lbdel"));
        b.Get("system/" + page + ".aspx");
        Assert.Equal(-1, Row(b.Html, second));
    }

    [Fact]
    public void BigCategories()
    {
        string t = Tag();
        var b = Admin();
        Assert.Contains("确定删除吗", b.Get("system/fenlei.aspx")); // asked before the first bulk delete too
        Pair(b, "fenlei", "bianhao", new[] { "txtbianhao", "txtfenlei" },
            new[] { "F" + t + "1", "大类甲" + t }, new[] { "F" + t + "2", "大类乙" + t },
            new[] { "F" + t + "9", "大类乙" + t }, "分类名称和系统中重复", "F" + t + "3");
    }

    [Fact]
    public void SmallCategoriesGoWithTheirBigCategory()
    {
        var b = Admin();
        string t = Tag(), big = "大类" + t;
        Assert.Contains("确定删除吗", b.Get("system/smallfenlei.aspx"));
        Add(b, "fenlei", new[] { "txtbianhao", "txtfenlei" }, new[] { "B" + t, big });
        b.Get("system/smallfenleiadd.aspx");
        string bigId = Regex.Match(b.Html, "<option value=\"(\\d+)\">" + big + "<").Groups[1].Value;
        string[] fields = { "txtbianhao", "ddlfenlei", "txtsmallfenlei" };
        Pair(b, "smallfenlei", "bianhao", fields,
            new[] { "S" + t + "1", bigId, "小类甲" + t }, new[] { "S" + t + "2", bigId, "小类乙" + t },
            new[] { "S" + t + "9", bigId, "小类乙" + t }, "小类名称和系统中重复", "S" + t + "3");

        Add(b, "smallfenlei", fields, new[] { "S" + t + "4", bigId, "小类丙" + t });
        b.Get("system/smallfenlei.aspx");
        Assert.Contains(">" + big + "<", Rows(b.Html)[Row(b.Html, "小类丙" + t)]);
        b.Get("system/fenlei.aspx");
        b.Post(eventTarget: "gdv", eventArgument: "Delete$" + Row(b.Html, big));
        Assert.Equal(-1, Row(b.Html, big));
        Assert.Equal(-1, Row(b.Get("system/smallfenlei.aspx"), "小类丙" + t));
    }

    [Fact]
    public void Cabinets()
    {
        string t = Tag();
        var b = Admin();
        Assert.Contains("确定删除吗", b.Get("system/angui.aspx"));
        Pair(b, "angui", "bianhao", new[] { "txtbianhao", "txtanguiming" },
            new[] { "A" + t + "1", "柜甲" + t }, new[] { "A" + t + "2", "柜乙" + t },
            new[] { "A" + t + "2", "柜丙" + t }, "档案柜编号和系统中重复", "A" + t + "3");
    }

    [Fact]
    public void CabinetRooms()
    {
        string t = Tag();
        var b = Admin();
        Assert.Contains("确定删除吗", b.Get("system/guishi.aspx"));
        Pair(b, "guishi", "guishibianhao", new[] { "txtbianhao" },
            new[] { "G" + t + "1" }, new[] { "G" + t + "2" }, new[] { "" }, "档案柜柜室编号不能为空", "G" + t + "3");
    }
}
