/*
 * Checks login through the captcha form, the menus each role gets in the left frame, and logout.
 * Each test judges the outcome by the final URL, the page HTML and whether the xxuser cookie was
 * set.
 */
using Xunit;

namespace Dangan.Tests;

/// <summary>Login (Default.aspx, code.aspx), the main frame and its menu (main.aspx, left.aspx), logout (exit.aspx).</summary>
[Collection("site")]
public class LoginTests
{
    readonly SiteFixture site;

    public LoginTests(SiteFixture site) { this.site = site; }

    /// <summary>
    /// Reads the login cookie for the site root; null means the login set no cookie.
    /// </summary>
    string XxUser(Browser b) => b.Cookies.GetCookies(new Uri(site.BaseUrl))["xxuser"]?.Value;

    [Fact]
    public void LoginLandsOnMainFrame()
    {
        var b = new Browser(site);
        b.Login("admin", "admin888");
        // The login log is written before the redirect: without it the login ends on Default.aspx again.
        Assert.EndsWith("/main.aspx", b.Url.AbsolutePath);
        Assert.Contains("name=\"rightFrame\"", b.Html);
        Assert.Contains("left.aspx", b.Html);
        Assert.Contains("jueseid=1", XxUser(b));
        Assert.Contains("档案管理系统", b.Get("top.aspx"));
    }

    [Fact]
    public void WrongCaptchaIsRefused()
    {
        var b = new Browser(site);
        b.Get("Default.aspx");
        // The image is requested first, as a browser would, before the form is posted.
        b.GetBytes("code.aspx");
        // The code holds only even digits and the letters B D F ... Z, so AAAA never matches.
        b.Post(new() { ["Name"] = "admin", ["Pwd"] = "admin888", ["codes"] = "AAAA", ["Button1"] = "登录" });
        Assert.Contains("验证码错误,请重新输入！", b.Html);
        Assert.Null(XxUser(b));
    }

    [Theory]
    [InlineData("nobody_login", "admin888", "用户名在系统中不存在")]
    [InlineData("admin", "wrong888", "用户名或密码错误，请重新输入！")]
    public void BadUserOrPasswordIsRefused(string name, string password, string alert)
    {
        var b = new Browser(site);
        b.Login(name, password);
        Assert.Contains(alert, b.Html);
        Assert.EndsWith("/Default.aspx", b.Url.AbsolutePath);
        Assert.Null(XxUser(b));
    }

    [Fact]
    public void SuperRoleSeesEveryMenu()
    {
        var b = new Browser(site);
        b.Login("admin", "admin888");
        b.Get("left.aspx");
        // Each entry checks both the link target and the label, so a menu pointing at the wrong
        // page or frame fails.
        foreach (var menu in new[] { "system/config.aspx' target='rightFrame'>系统设置", "system/MenuGL.aspx' target='rightFrame'>菜单管理",
                                     "system/fenlei.aspx' target='rightFrame'>档案大类", "tbb.aspx' target='rightFrame'>档案查询" })
            Assert.Contains(menu, b.Html);
    }

    [Fact]
    public void LimitedRoleSeesOnlyItsMenus()
    {
        var b = new Browser(site);
        b.Login("user1", "user888");
        b.Get("left.aspx");
        // The markers include the angle brackets, so only whole link labels match and not longer
        // labels containing them.
        foreach (var menu in new[] { ">修改密码<", ">管理员管理<", ">档案大类<", ">档案信息<", ">档案查询<" })
            Assert.Contains(menu, b.Html);
        foreach (var menu in new[] { ">系统设置<", ">角色管理<", ">菜单管理<", ">档案小类<", ">职工管理<" })
            Assert.DoesNotContain(menu, b.Html);
    }

    [Fact]
    public void ExitEndsTheSession()
    {
        var b = new Browser(site);
        b.Login("admin", "admin888");
        b.Get("exit.aspx");
        Assert.EndsWith("/Default.aspx", b.Url.AbsolutePath);
        // After logout, a frame page must answer with the redirect script rather than the frame
        // set.
        b.Get("left.aspx");
        Assert.Contains("window.top.location = '/Default.aspx'", b.Html);
        Assert.DoesNotContain("rightFrame", b.Html);
    }
}
