/*
 * Checks what DayPilotMenu and DayPilotBubble produce. One test writes an .aspx page to a
 * temporary directory, starts an ASP.NET application there through PageHost, and inspects the
 * rendered script. The others drive DayPilotBubble's callback interface directly with JSON
 * requests and compare the HTML its render handlers build.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using DayPilot.Json;
using DayPilot.Web.Ui;
using DayPilot.Web.Ui.Json;
using Xunit;

public class MenuBubbleTests
{
    /// <summary>
    /// Runs a page in an ASP.NET application domain whose bin holds the library and this assembly.
    /// </summary>
    public class PageHost : MarshalByRefObject
    {
        /// <summary>
        /// Called across the application-domain boundary, which is why PageHost derives from
        /// MarshalByRefObject; the response comes back as plain text.
        /// </summary>
        public string Get(string page)
        {
            var output = new StringWriter();
            // SimpleWorkerRequest sends the response into the StringWriter instead of a network
            // connection.
            HttpRuntime.ProcessRequest(new SimpleWorkerRequest(page, "", output));
            return output.ToString();
        }
    }

    [Fact]
    public void MenuAndBubbleDeclaredInMarkupEmitTheirScripts()
    {
        // A new directory for every run, so files from earlier runs cannot interfere.
        string dir = Path.Combine(Path.GetTempPath(), "menutest" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dir, "bin"));
        // ApplicationHost loads PageHost from the new application's bin, so the test assembly has
        // to be copied there alongside the library.
        foreach (string file in new[] { typeof(DayPilotMenu).Assembly.Location, typeof(PageHost).Assembly.Location })
            File.Copy(file, Path.Combine(dir, "bin", Path.GetFileName(file)));
        // Page_LoadComplete changes LoadingText after the markup has set it to Soon; the test
        // expects Later, so the script must carry the value as it stands at render time.
        File.WriteAllText(Path.Combine(dir, "menu.aspx"),
            "<%@ Page Language=\"C#\" %><%@ Register TagPrefix=\"DayPilot\" Namespace=\"DayPilot.Web.Ui\" Assembly=\"DayPilot\" %>"
            + "<script runat=\"server\">void Page_LoadComplete(object s, EventArgs a) { bubble.LoadingText = \"Later\"; }</script>"
            + "<form runat=\"server\"><DayPilot:DayPilotBubble ID=\"bubble\" runat=\"server\" ClientObjectName=\"dpb\" LoadingText=\"Soon\" /><DayPilot:DayPilotMenu ID=\"menu\" runat=\"server\" ClientObjectName=\"dpm\" MenuTitle=\"Ev\">"
            + "<DayPilot:MenuItem Text=\"Delete\" Action=\"CallBack\" Command=\"delete\" />"
            + "<DayPilot:MenuItem Text=\"Show\" JavaScript=\"alert(e.text());\" />"
            + "</DayPilot:DayPilotMenu></form>");

        var host = (PageHost) ApplicationHost.CreateApplicationHost(typeof(PageHost), "/", dir);
        string html = host.Get("menu.aspx");
        // Deleted once the page has been fetched; the asserts below use only the returned string.
        Directory.Delete(dir, true);

        Assert.Contains("dpb.loadingText = 'Later';", html);
        Assert.Contains("var dpm = new DayPilot.Menu();", html);
        Assert.Contains("dpm.menuTitle = \"Ev\";", html);
        // Cuts the array literal from after dpm.items up to and including the first ']' before
        // ';', and parses it as JSON.
        int start = html.IndexOf("dpm.items = ") + "dpm.items = ".Length;
        JsonData items = SimpleJsonDeserializer.Deserialize(html.Substring(start, html.IndexOf("];", start) + 1 - start));
        Assert.Equal(2, items.Count);
        Assert.Equal("Delete|CallBack|delete|", Describe(items[0]));
        // Show sets only JavaScript in its markup, yet its action is expected to read JavaScript
        // and its command to be empty.
        Assert.Equal("Show|JavaScript||alert(e.text());", Describe(items[1]));
    }

    private static string Describe(JsonData item)
    {
        // Joins the four fields with '|' so that one string comparison covers a whole item.
        return (string) item["text"] + "|" + (string) item["action"] + "|" + (string) item["command"] + "|" + (string) item["javaScript"];
    }

    [Theory]
    [InlineData("{\"type\":\"Event\",\"e\":{\"value\":\"7\",\"start\":\"2024-03-01T10:00:00\",\"end\":\"2024-03-02T00:00:00\",\"text\":\"A\",\"resource\":\"r1\",\"isAllDay\":0,\"tag\":{\"kind\":\"k\"},\"recurrentMasterId\":null}}",
        "all|event 7 2024-03-01T10:00:00 2024-03-02T00:00:00 A r1 k")]
    [InlineData("{\"type\":\"Cell\",\"start\":\"2024-03-01T00:00:00\",\"end\":\"2024-03-02T00:00:00\",\"resource\":\"r2\"}",
        "all|cell 2024-03-01T00:00:00 2024-03-02T00:00:00 r2")]
    [InlineData("{\"type\":\"Time\",\"start\":\"2024-03-01T00:00:00\",\"end\":\"2024-03-01T01:00:00\"}",
        "all|time 2024-03-01T00:00:00 2024-03-01T01:00:00")]
    [InlineData("{\"type\":\"Resource\",\"resource\":\"r3\"}", "all|resource r3")]
    public void BubbleAnswersEachTypeFromItsHandler(string request, string answer)
    {
        var bubble = new DayPilotBubble();
        // RenderContent sets the prefix and each type handler appends to it, so an answer that
        // starts with all| shows RenderContent runs before the type-specific handler.
        bubble.RenderContent += (s, e) => e.InnerHTML = "all|";
        // Tag["kind"] reads the tag object sent in the request.
        bubble.RenderEventBubble += (s, e) => e.InnerHTML += string.Join(" ", "event", e.Value, e.Start.ToString("s"), e.End.ToString("s"), e.Text, e.ResourceId, e.Tag["kind"]);
        bubble.RenderCellBubble += (s, e) => e.InnerHTML += string.Join(" ", "cell", e.Start.ToString("s"), e.End.ToString("s"), e.ResourceId);
        bubble.RenderTimeBubble += (s, e) => e.InnerHTML += string.Join(" ", "time", e.Start.ToString("s"), e.End.ToString("s"));
        bubble.RenderResourceBubble += (s, e) => e.InnerHTML += "resource " + e.ResourceId;

        // Follows the ICallbackEventHandler order: RaiseCallbackEvent takes the request, and
        // GetCallbackResult then returns the HTML.
        bubble.RaiseCallbackEvent(request);

        Assert.Equal(answer, bubble.GetCallbackResult());
    }

    [Fact]
    public void BubbleRefusesUnknownType()
    {
        // A type that has no handler event, such as Row, must throw.
        Assert.ThrowsAny<Exception>(() => new DayPilotBubble().RaiseCallbackEvent("{\"type\":\"Row\"}"));
    }
}
