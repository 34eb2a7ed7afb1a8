/*
 * Drives the employee pages through a Browser logged in as the administrator. Each test adds
 * employees under ID cards made distinct by Card, finds them again in the list sorted by ID card,
 * and acts on their rows through the ids or row indexes that list gives. The first test also
 * uploads a signature file and follows its path into the add and edit forms. Another test imports
 * a spreadsheet that holds a card added beforehand, and the last shows an upload refused without
 * logging in. Every result is checked as a message or row in the returned HTML.
 */
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Dangan.Tests;

/// <summary>Employees (system/zhigong*.aspx): add with a signature uploaded through uploadtxt.aspx, edit, list, export, delete, import from .xls.
/// Our employees' ID cards start with 0007, so the list sorted by ID card shows them first.</summary>
[Collection("site")]
public class EmployeeTests
{
    readonly SiteFixture site;
    /// <summary>
    /// Counter shared by every test in the class; Interlocked keeps the three-digit suffix distinct
    /// even when two cards are made within the same second.
    /// </summary>
    static int made;

    public EmployeeTests(SiteFixture site)
    {
        this.site = site;
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance); // the export is sent as charset GB2312
    }

    /// <summary>
    /// Five fixed characters, ten characters of month-to-second time and a three-digit counter give
    /// 18 characters. With the time part 0303140509 and the counter reaching 7, the card is
    /// 000700303140509007.
    /// </summary>
    static string Card() => "00070" + DateTime.Now.ToString("MMddHHmmss") + Interlocked.Increment(ref made).ToString("D3");

    Browser Admin()
    {
        var b = new Browser(site);
        b.Login("admin", "admin888");
        return b;
    }

    static void Add(Browser b, string name, string card, string sign = "")
    {
        b.Get("system/zhigongadd.aspx");
        // Gender and phone are fixed, and an empty sign leaves the signature field blank. Callers
        // read the outcome from b.Html.
        b.Post(new() { ["userxm"] = name, ["xb"] = "女", ["txtsfcard"] = card, ["txttel"] = "13900000000", ["txtqianming"] = sign, ["Button1"] = "添加" });
    }

    /// <summary>The list sorted by ID card (a click on its heading).</summary>
    static List<string> Rows(Browser b)
    {
        b.Get("system/zhigong.aspx");
        // The GridView's sort command on the sfcard column is fired as a postback on the freshly
        // loaded list.
        b.Post(eventTarget: "gdv", eventArgument: "Sort$sfcard");
        return Browser.GridRows(b.Html);
    }

    /// <summary>
    /// Single throws unless exactly one row holds the card, so a duplicated add fails here. The id
    /// is taken from that row's edit link.
    /// </summary>
    static string Id(List<string> rows, string card) =>
        Regex.Match(rows.Single(r => r.Contains(card)), @"zhigongadd\.aspx\?id=(\d+)").Groups[1].Value;

    [Fact]
    public void Employees_are_added_with_a_signature_edited_listed_exported_and_deleted()
    {
        var b = Admin();
        byte[] png = { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 };
        b.Get("uploadtxt.aspx?txtname=txtqianming");
        b.Post(new() { ["upload"] = "上传" }, upload: ("FileUpload1", "qianming.png", png));
        // The upload page answers with script that writes the stored path into the txtqianming
        // field. That path starts with ../ and ends with digits and .png.
        string sign = Regex.Match(b.Html, @"getElementById\('txtqianming'\)\.value='(\.\./uploadfile/\d+\.png)'").Groups[1].Value;
        Assert.NotEqual("", sign);
        // Substring(3) drops the leading ../ so the path resolves from the site root. The stored
        // file must come back byte for byte.
        Assert.Equal(png, b.GetBytes(sign.Substring(3)));

        string cardA = Card(), cardB = Card();
        Add(b, "职工甲", cardA, sign);
        Assert.Contains("职工信息添加成功", b.Html);
        Add(b, "职工乙", cardB);
        Assert.Contains("职工信息添加成功", b.Html);

        b.Get("system/zhigongadd.aspx?id=" + Id(Rows(b), cardA));
        // The edit form must show the signature path saved at add time.
        Assert.Contains("value=\"" + sign + "\"", b.Html);
        // Only the name and phone change. The other fields are posted as the form shows them, so
        // the card and signature stay.
        b.Post(new() { ["userxm"] = "职工丙", ["txttel"] = "13911112222", ["Button2"] = "修改" });
        Assert.Contains("用户修改成功", b.Html);

        var rows = Rows(b);
        Assert.Contains(rows, r => r.Contains(cardA) && r.Contains("职工丙") && r.Contains("13911112222"));
        Assert.Contains(rows, r => r.Contains(cardB) && r.Contains("职工乙"));

        // The export answers with an HTML table under a spreadsheet content type, so GridRows can
        // still read its rows.
        b.Post(eventTarget: "lbout");
        Assert.Equal("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", b.ContentType);
        Assert.Contains(Browser.GridRows(b.Html), r => r.Contains(cardA) && r.Contains("职工丙"));
        Assert.Contains(Browser.GridRows(b.Html), r => r.Contains(cardB) && r.Contains("职工乙"));

        rows = Rows(b);
        // The GridView's Delete command takes the row's index among the data rows, which is what
        // FindIndex over GridRows gives.
        b.Post(eventTarget: "gdv", eventArgument: "Delete$" + rows.FindIndex(r => r.Contains(cardB)));
        rows = Browser.GridRows(b.Html);
        Assert.DoesNotContain(rows, r => r.Contains(cardB));
        // The remaining employee is deleted through its check box and the bulk delete link
        // instead.
        string box = Browser.CheckBoxName(rows.Single(r => r.Contains(cardA)));
        b.Post(new() { [box] = "on" }, eventTarget: "lbdel");
        Assert.Contains("成功删除所选记录", b.Html);
        Assert.DoesNotContain(Rows(b), r => r.Contains(cardA));
    }

    [Fact]
    public void An_employee_without_a_name_or_with_an_ID_card_already_held_is_refused()
    {
        var b = Admin();
        string card = Card(), other = Card();
        // An empty name is refused first. Then the same card is added twice, and the second add
        // must hit the duplicate check.
        Add(b, "", card);
        Assert.Contains("用户名不能为空", b.Html);
        Add(b, "职工丁", card);
        Add(b, "职工戊", card);
        Assert.Contains("身份证号和系统中重复", b.Html);
        Add(b, "职工戊", other);

        b.Get("system/zhigongadd.aspx?id=" + Id(Rows(b), other));
        // Editing another employee onto a held card is refused too. The Single checks below show
        // that neither card was doubled nor lost.
        b.Post(new() { ["txtsfcard"] = card, ["Button2"] = "修改" });
        Assert.Contains("身份证号和系统中重复", b.Html);
        var rows = Rows(b);
        Assert.Single(rows, r => r.Contains(card));
        Assert.Single(rows, r => r.Contains(other));

        // A session that expired while the form was open saves nothing.
        string late = Card();
        b.Get("system/zhigongadd.aspx");
        // Expiring every cookie for the page makes the next post go without a session.
        foreach (System.Net.Cookie c in b.Cookies.GetCookies(b.Url)) c.Expired = true;
        b.Post(new() { ["userxm"] = "职工己", ["txtsfcard"] = late, ["Button1"] = "添加" });
        Assert.Contains("window.top.location = '/Default.aspx'", b.Html);
        // A fresh administrator browser is needed, since b no longer has a session.
        Assert.DoesNotContain(Rows(Admin()), r => r.Contains(late));
    }

    [Fact]
    public void An_xls_is_imported_skipping_the_rows_whose_ID_card_is_held()
    {
        var b = Admin();
        // The import must report its second row as skipped. Single below shows that this card was
        // not imported a second time.
        Add(b, "导入李四", "000719900101702");
        b.Get("system/zhigonginto.aspx");
        byte[] xls = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "data", "zhigong.xls"));
        b.Post(new() { ["BtnImport"] = "导入" }, upload: ("FileExcel", "zhigong.xls", xls));
        Assert.Contains("导入结果：第2行跳过，导入成功2条", b.Html);
        var rows = Rows(b);
        Assert.Contains(rows, r => r.Contains("000719900101701") && r.Contains("导入张三") && r.Contains("zs@example.com"));
        Assert.Contains(rows, r => r.Contains("000719900101703") && r.Contains("导入王五") && r.Contains("北京市海淀区3号"));
        Assert.Single(rows, r => r.Contains("000719900101702"));
    }

    [Fact]
    public void An_upload_with_a_refused_extension_is_refused()
    {
        // There is no login here: the upload page answers without a session.
        var b = new Browser(site);
        b.Get("uploadtxt.aspx?txtname=txtqianming");
        b.Post(new() { ["upload"] = "上传" }, upload: ("FileUpload1", "qianming.exe", new byte[] { 77, 90 }));
        // The refusal comes back through the same field-setting script, with the message placed
        // after the ../ prefix.
        Assert.Contains("value='../上传文件扩展名是不允许的扩展名。只允许txt,jpg,gif,png,jpeg类型文件'", b.Html);
    }
}
