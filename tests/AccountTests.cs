/*
 * Drives the account pages and update.aspx end to end with a Browser built on the shared "site"
 * fixture. Register and SignIn both start at ChangePassword.aspx, which sends an anonymous visitor
 * to the login page. Registering follows that page's register link, or opens the register page
 * directly, and posts the sign-up form. The full field names are read from the page's HTML by
 * Name. Each test makes fresh user names, so runs against the same site don't clash.
 * OnChangePasswordForm is the shared check that a visitor ended up signed in.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Dangan.Tests;

/// <summary>Account/ (register, sign in, change password on forms authentication and the membership stand-in) and update.aspx.</summary>
[Collection("site")]
public class AccountTests
{
    readonly SiteFixture site;

    public AccountTests(SiteFixture site) => this.site = site;

    /// <summary>
    /// Returns the whole name attribute whose last segment after a '$' is the suffix, or an empty
    /// string when none matches. For example, name="X$Y$UserName" gives "X$Y$UserName". Because the
    /// '$' must come right before the suffix, "Password" does not match "…$ConfirmPassword".
    /// </summary>
    static string Name(string suffix, string html) => Regex.Match(html, "name=\"([^\"]*\\$" + suffix + ")\"").Groups[1].Value;

    /// <summary>
    /// "u" followed by the first 10 hex digits of a new GUID, 11 characters in all.
    /// </summary>
    static string NewName() => "u" + Guid.NewGuid().ToString("N")[..10];

    /// <summary>A visitor goes for the change-password page, is sent to the login, follows its register link and signs up
    /// (or opens a register link that names <paramref name="returnUrl"/>).</summary>
    Browser Register(string user, string password, string returnUrl = null)
    {
        var b = new Browser(site);
        if (returnUrl != null)
            b.Get("Account/Register.aspx?ReturnUrl=" + Uri.EscapeDataString(returnUrl));
        else
        {
            b.Get("Account/ChangePassword.aspx");
            // The href is HTML-encoded in the page, so it is decoded before being resolved under
            // Account/.
            b.Get("Account/" + System.Net.WebUtility.HtmlDecode(Regex.Match(b.Html, "id=\"RegisterHyperLink\" href=\"([^\"]*)\"").Groups[1].Value));
        }
        // Kept because b.Html is replaced by the page the post returns.
        string h = b.Html;
        b.Post(new()
        {
            [Name("UserName", h)] = user, [Name("Password", h)] = password, [Name("ConfirmPassword", h)] = password,
            [Name("Email", h)] = user + "@example.com", [Name("StepNextButtonButton", h)] = "注册",
        });
        return b;
    }

    /// <summary>Signs in through the login page that the change-password page sends an anonymous visitor to.</summary>
    Browser SignIn(string user, string password)
    {
        var b = new Browser(site);
        b.Get("Account/ChangePassword.aspx");
        // The login field names are fixed here, unlike the register form. Posting to the login
        // page reached through the redirect sends a successful sign-in back to the change-password
        // page.
        b.Post(new() { ["LoginUser$UserName"] = user, ["LoginUser$Password"] = password, ["LoginUser$LoginButton"] = "登录" });
        return b;
    }

    static bool OnChangePasswordForm(Browser b) => b.Url.AbsolutePath == "/Account/ChangePassword.aspx" && b.Html.Contains("ChangePasswordPushButton");

    [Fact]
    public void RegisteredUsersSignInWithTheirOwnPasswordOnly()
    {
        string first = NewName(), second = NewName();
        // Registering is expected to leave the new user signed in on the change-password form.
        Assert.True(OnChangePasswordForm(Register(first, "first1pw")));
        Assert.True(OnChangePasswordForm(Register(second, "second2pw")));

        // Uses the other user's password, so success would mean passwords are not kept per user.
        var wrong = SignIn(first, "second2pw");
        Assert.Equal("/Account/Login.aspx", wrong.Url.AbsolutePath);
        Assert.Contains("登录失败，用户名或密码错误，请重试。", wrong.Html);

        Assert.True(OnChangePasswordForm(SignIn(first, "first1pw")));
        Assert.True(OnChangePasswordForm(SignIn(second, "second2pw")));
    }

    [Fact]
    public void RegisteringWithAReturnAddressOnAnotherSiteStaysOnThisOne()
    {
        // The return address is absolute, so the test expects a landing at the site root on the
        // base host rather than at top.aspx.
        var b = Register(NewName(), "pass1word", "http://localhost:" + new Uri(site.BaseUrl).Port + "/top.aspx");
        Assert.Equal(new Uri(site.BaseUrl).Host, b.Url.Host);
        Assert.Equal("/", b.Url.AbsolutePath);
    }

    [Fact]
    public void ChangePasswordNeedsTheOldOneThenTheNewOneSignsIn()
    {
        string user = NewName();
        var b = Register(user, "old1pass");
        var fields = new Dictionary<string, string>
        {
            [Name("CurrentPassword", b.Html)] = "not-the-old", [Name("NewPassword", b.Html)] = "new2pass",
            [Name("ConfirmNewPassword", b.Html)] = "new2pass", [Name("ChangePasswordPushButton", b.Html)] = "修改密码",
        };
        b.Post(fields);
        Assert.DoesNotContain("您的密码已修改成功。", b.Html);

        // Re-reads the name from the page the failed post returned, keeping the other values.
        fields[Name("CurrentPassword", b.Html)] = "old1pass";
        b.Post(fields);
        Assert.Contains("您的密码已修改成功。", b.Html);

        Assert.False(OnChangePasswordForm(SignIn(user, "old1pass")));
        Assert.True(OnChangePasswordForm(SignIn(user, "new2pass")));
    }

    [Fact]
    public void ChangePasswordSendsAnAnonymousVisitorToTheLogin()
    {
        var b = new Browser(site);
        b.Get("Account/ChangePassword.aspx");
        Assert.Equal("/Account/Login.aspx", b.Url.AbsolutePath);
        // The path is encoded with lower-case %2f, so the comparison ignores case.
        Assert.Contains("ReturnUrl=%2fAccount%2fChangePassword.aspx", b.Url.Query, StringComparison.OrdinalIgnoreCase);
        Assert.DoesNotContain("ChangePasswordPushButton", b.Html);
    }

    [Fact]
    public void UpdateMakesTheShanghuTableOnceThenShowsTheError()
    {
        var b = new Browser(site);
        b.Get("update.aspx");
        b.Post(new() { ["Button2"] = "添加商户表" });
        Assert.Contains("恭喜，添加商户表成功！", b.Html);

        // The table now exists, so the second click is expected to fail with an error naming
        // shanghu.
        b.Post(new() { ["Button2"] = "添加商户表" });
        Assert.DoesNotContain("恭喜", b.Html);
        Assert.Contains("shanghu", b.Html);
        Assert.Contains("请直接在联系开发商SqlServer数据库中进行操作！", b.Html);
    }

    [Fact]
    public void UpdateConfigOnTheShippedSchemaShowsTheError()
    {
        var b = new Browser(site);
        b.Get("update.aspx");
        // On the shipped schema this change fails, and the error names the skin column.
        b.Post(new() { ["Button1"] = "修改config表" });
        Assert.DoesNotContain("恭喜", b.Html);
        Assert.Contains("skin", b.Html);
        Assert.Contains("请直接在数据库中操作！", b.Html);
    }
}
