/*
 * Gives the tests a running site and a scripted browser. SiteFixture, shared by every test class
 * in the site collection, starts start.sh on a free loopback port with its own run directory and
 * waits until Default.aspx answers; it kills the process tree when the collection ends. Browser
 * keeps cookies in one container and records the URL, content type and body of the last response.
 * It posts the last page's form back with its hidden fields, which is how postbacks, sorting,
 * paging and GridView commands are driven. Login reads the captcha image with external tools and
 * retries until the code is accepted.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Xunit;

namespace Dangan.Tests;

/// <summary>Starts the site with the README's start command on its own port and a fresh database, and stops it after.</summary>
public class SiteFixture : IDisposable
{
    /// <summary>
    /// Found once, when the class is first used, by walking up from the test output folder.
    /// </summary>
    public static readonly string Root = FindRoot();
    public string BaseUrl { get; }
    readonly Process process;

    public SiteFixture()
    {
        // Binding to port 0 lets the system pick a free port. The listener is stopped at once so
        // the site can take that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        string run = Path.Combine(Path.GetTempPath(), "dangan-test-" + port);
        // A directory left on the same port by an earlier run is removed, so the database starts
        // fresh.
        if (Directory.Exists(run)) Directory.Delete(run, true);
        var start = new ProcessStartInfo("bash", Path.Combine(Root, "start.sh"))
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        // start.sh receives the port and the run directory through the environment.
        start.Environment["PORT"] = port.ToString();
        start.Environment["RUN"] = run;
        process = Process.Start(start);
        // Both streams are read asynchronously so a full pipe cannot stall the site. Standard
        // output is discarded and standard error is echoed.
        process.OutputDataReceived += (s, e) => { };
        process.ErrorDataReceived += (s, e) => { if (e.Data != null) Console.Error.WriteLine(e.Data); };
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        BaseUrl = "http://127.0.0.1:" + port + "/";
        // Each probe may take up to 30 seconds, and the loop gives up after ten minutes.
        using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        var until = DateTime.Now.AddMinutes(10);
        while (true)
        {
            // If the start script has already exited, the fixture fails with its exit code instead
            // of waiting out the deadline.
            if (process.HasExited) throw new Exception("start.sh ended with " + process.ExitCode);
            try
            {
                // A refused or timed-out request surfaces through .Result as an
                // AggregateException. It is swallowed, and polling goes on once a second until the
                // deadline.
                if (client.GetAsync(BaseUrl + "Default.aspx").Result.StatusCode == HttpStatusCode.OK) break;
            }
            catch (AggregateException) { }
            if (DateTime.Now > until) throw new TimeoutException("the site did not answer");
            Thread.Sleep(1000);
        }
    }

    static string FindRoot()
    {
        // Walks up parent folders until one holds start.sh.
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "start.sh"))) dir = dir.Parent;
        return dir.FullName;
    }

    public void Dispose()
    {
        // Kill(true) ends the whole process tree, including what start.sh launched.
        process.Kill(true);
        process.WaitForExit();
    }
}

/// <summary>
/// The collection name ties the test classes to one SiteFixture. xUnit runs tests in the same
/// collection one at a time, so they share the site without overlapping.
/// </summary>
[CollectionDefinition("site")]
public class SiteCollection : ICollectionFixture<SiteFixture> { }

/// <summary>A person's browser: gets pages, posts their forms back with the hidden fields, keeps cookies.</summary>
public class Browser
{
    readonly string baseUrl;
    /// <summary>
    /// The handler reads and writes this container, so tests can expire or inspect cookies
    /// directly.
    /// </summary>
    public readonly CookieContainer Cookies = new CookieContainer();
    readonly HttpClient client;
    /// <summary>
    /// Html, Url and ContentType describe the last response. Post reads the form and its action
    /// from them.
    /// </summary>
    public string Html { get; private set; }
    public Uri Url { get; private set; }
    public string ContentType { get; private set; }

    public Browser(SiteFixture site)
    {
        baseUrl = site.BaseUrl;
        client = new HttpClient(new HttpClientHandler { CookieContainer = Cookies }) { Timeout = TimeSpan.FromSeconds(60) };
    }

    /// <summary>
    /// Relative paths resolve against the site root, so system/ paths work from any page.
    /// </summary>
    public string Get(string path) => Send(new HttpRequestMessage(HttpMethod.Get, new Uri(new Uri(baseUrl), path)));

    /// <summary>
    /// Returns raw bytes and leaves Html, Url and ContentType untouched, so a following Post still
    /// uses the page's form.
    /// </summary>
    public byte[] GetBytes(string path) => client.GetByteArrayAsync(new Uri(new Uri(baseUrl), path)).Result;

    /// <summary>Posts the current page's form with every field as the page gave it, changed by <paramref name="fields"/>.
    /// A button is clicked by naming it in fields; a LinkButton, GridView command or AutoPostBack list by eventTarget.</summary>
    public string Post(Dictionary<string, string> fields = null, string eventTarget = null, string eventArgument = "", string header = null, (string name, string file, byte[] body)? upload = null)
    {
        // Starts from what FormFields finds in the last page, then sets the event fields, then
        // applies the caller's changes, so callers can override any field.
        var form = FormFields(Html);
        if (eventTarget != null)
        {
            form["__EVENTTARGET"] = eventTarget;
            form["__EVENTARGUMENT"] = eventArgument;
        }
        // A null value removes the field instead of sending it empty.
        foreach (var f in fields ?? new()) if (f.Value == null) form.Remove(f.Key); else form[f.Key] = f.Value;
        // The action is HTML-decoded so an encoded ampersand in its query becomes a plain one. It
        // is then resolved against the current Url, so a relative action like ./page.aspx?id=3
        // targets the page just shown.
        string action = WebUtility.HtmlDecode(Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"").Groups[1].Value);
        var request = new HttpRequestMessage(HttpMethod.Post, new Uri(Url, action));
        if (upload == null)
            request.Content = new FormUrlEncodedContent(form);
        else
        {
            var multipart = new MultipartFormDataContent();
            foreach (var f in form) multipart.Add(new StringContent(f.Value), f.Key);
            // The file part goes last, with its file name, as a file input would send it.
            multipart.Add(new ByteArrayContent(upload.Value.body), upload.Value.name, upload.Value.file);
            request.Content = multipart;
        }
        if (header != null) request.Headers.Add(header.Split(':')[0], header.Split(':', 2)[1].Trim());
        return Send(request);
    }

    string Send(HttpRequestMessage request)
    {
        var response = client.SendAsync(request).Result;
        // HttpClient follows redirects, so this is the final address, which tests check with
        // EndsWith.
        Url = response.RequestMessage.RequestUri;
        ContentType = response.Content.Headers.ContentType?.MediaType;
        Html = response.Content.ReadAsStringAsync().Result;
        // The body is stored before the check, so a failure message shows the page that came back.
        Assert.True(response.IsSuccessStatusCode, response.StatusCode + " " + Url + "\n" + Html);
        return Html;
    }

    /// <summary>The fields a browser would send for the page's form: inputs, checked boxes, selected options, text areas.</summary>
    public static Dictionary<string, string> FormFields(string html)
    {
        var form = new Dictionary<string, string>();
        foreach (Match input in Regex.Matches(html, "<input[^>]*>", RegexOptions.IgnoreCase))
        {
            // Attr returns an empty string for a missing attribute, so an input without a type is
            // kept as a text field.
            string name = Attr(input.Value, "name"), type = Attr(input.Value, "type").ToLowerInvariant();
            // Buttons are left out so that only the button the caller names counts as clicked.
            // File inputs are added by Post's upload instead.
            if (name == "" || type is "submit" or "button" or "image" or "file") continue;
            // Unchecked boxes and radios are not sent; checked ones without a value send on.
            if (type is "checkbox" or "radio" && !Regex.IsMatch(input.Value, "checked", RegexOptions.IgnoreCase)) continue;
            form[name] = Attr(input.Value, "value", type is "checkbox" or "radio" ? "on" : "");
        }
        foreach (Match select in Regex.Matches(html, "<select([^>]*)>(.*?)</select>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
        {
            var options = Regex.Matches(select.Groups[2].Value, "<option[^>]*>", RegexOptions.IgnoreCase);
            // Falls back to the first option, as a browser does when none is marked. A select with
            // no options sends nothing.
            var chosen = options.FirstOrDefault(o => o.Value.Contains("selected")) ?? options.FirstOrDefault();
            if (chosen != null) form[Attr(select.Groups[1].Value, "name")] = Attr(chosen.Value, "value");
        }
        foreach (Match area in Regex.Matches(html, "<textarea([^>]*)>(.*?)</textarea>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
            form[Attr(area.Groups[1].Value, "name")] = WebUtility.HtmlDecode(area.Groups[2].Value);
        return form;
    }

    /// <summary>The data rows of the page's list (GridView gdv), its heading left out.</summary>
    public static List<string> GridRows(string html) =>
        Regex.Matches(Regex.Match(html, "<table[^>]*id=\"gdv\".*?</table>", RegexOptions.Singleline).Value, "<tr.*?</tr>", RegexOptions.Singleline)
            .Skip(1).Select(m => m.Value).ToList();

    /// <summary>The form name of a list row's check box CheckBox1.</summary>
    public static string CheckBoxName(string row) => Regex.Match(row, "name=\"([^\"]*CheckBox1)\"").Groups[1].Value;

    static string Attr(string tag, string name, string otherwise = "")
    {
        // The leading \s makes name= match only a whole attribute, so data-name is not read as
        // name. The value is HTML-decoded.
        var m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"", RegexOptions.IgnoreCase);
        return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : otherwise;
    }

    /// <summary>Reads the captcha as a person would: the image scaled up without its border, read by tesseract.</summary>
    public string ReadCaptcha()
    {
        // A temp file holds the image, and bash receives its path as $0.
        string gif = Path.GetTempFileName();
        File.WriteAllBytes(gif, GetBytes("code.aspx"));
        // The image is cut at (1,1) to 48 by 18 pixels, dropping the one-pixel edge, then scaled
        // four times to 192 by 72. Tesseract reads it as one line limited to the whitelisted
        // characters.
        var ocr = Process.Start(new ProcessStartInfo("bash", new[] { "-c",
            "giftopnm \"$0\" | pnmcut -left 1 -top 1 -width 48 -height 18 | pnmscale 4 | pnmtopng > \"$0.png\" && " +
            "tesseract \"$0.png\" - --psm 7 -c tessedit_char_whitelist=02468BDFHJLNPRTVXZ", gif }) { RedirectStandardOutput = true, RedirectStandardError = true });
        // Output is read to the end before WaitForExit, so a filled pipe cannot block tesseract.
        string text = ocr.StandardOutput.ReadToEnd().Trim();
        ocr.WaitForExit();
        File.Delete(gif);
        File.Delete(gif + ".png");
        return text;
    }

    /// <summary>Fills the login form with a captcha read from its image, retrying with a new image when the reading is refused; returns the page the login ends on.</summary>
    public string Login(string name, string password, string header = null)
    {
        // Up to 40 fresh images are tried. A reading that is not four characters long is skipped
        // without posting.
        for (int attempt = 0; attempt < 40; attempt++)
        {
            Get("Default.aspx");
            string code = ReadCaptcha();
            if (code.Length != 4) continue;
            Post(new() { ["Name"] = name, ["Pwd"] = password, ["codes"] = code, ["Button1"] = "登录" }, header: header);
            // Any answer other than the captcha alert ends the loop, including refusals for a
            // wrong user or password, which callers then check.
            if (!Html.Contains("验证码错误")) return Html;
        }
        throw new Exception("the captcha could not be read");
    }
}
