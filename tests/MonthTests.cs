/*
 * Drives DayPilotMonth end to end inside an ASP.NET application domain. The Page markup binds one
 * event and hooks every server event to Log, which writes what the handler received both to a
 * label and to the callback answer's Message. Send first GETs the page to collect view state,
 * event validation and the client's hashes, then replays one client action as a callback or a
 * postback. Answer parses the callback's JSON. The host is created once and shared by all tests,
 * and each Send starts from a new GET, so earlier actions do not carry over.
 */
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Hosting;
using DayPilot.Json;
using DayPilot.Web.Ui;
using DayPilot.Web.Ui.Json;
using Xunit;

public class MonthTests
{
    /// <summary>
    /// Runs month.aspx in an ASP.NET application domain: a GET, or a POST of form fields.
    /// </summary>
    public class MonthHost : MarshalByRefObject
    {
        /// <summary>
        /// A null form means a plain GET; otherwise the fields are posted as a form body.
        /// </summary>
        public string Request(string form)
        {
            var output = new StringWriter();
            HttpRuntime.ProcessRequest(form == null ? new SimpleWorkerRequest("month.aspx", "", output) : new Post(form, output));
            return output.ToString();
        }
    }

    /// <summary>
    /// A SimpleWorkerRequest that presents itself as a form POST, so ASP.NET reads the body into
    /// Request.Form.
    /// </summary>
    private class Post : SimpleWorkerRequest
    {
        private readonly byte[] _body;

        public Post(string form, TextWriter output) : base("month.aspx", "", output)
        {
            // Encoded once, so the same bytes serve as both the body and the source of
            // Content-Length.
            _body = Encoding.UTF8.GetBytes(form);
        }

        public override string GetHttpVerbName() { return "POST"; }
        public override byte[] GetPreloadedEntityBody() { return _body; }
        /// <summary>
        /// The whole body is preloaded, so ASP.NET never tries to read more from a connection.
        /// </summary>
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }

        public override string GetKnownRequestHeader(int index)
        {
            // Without these two headers ASP.NET would not parse the body as form fields.
            if (index == HeaderContentType) return "application/x-www-form-urlencoded";
            if (index == HeaderContentLength) return _body.Length.ToString();
            return base.GetKnownRequestHeader(index);
        }
    }

    // Every handler reports what it got through the answer's Message (callback) and a label (postback).
    private const string Page = "<%@ Page Language=\"C#\" %><%@ Register TagPrefix=\"DayPilot\" Namespace=\"DayPilot.Web.Ui\" Assembly=\"DayPilot\" %>"
        + "<script runat=\"server\">void Page_Load(object s, EventArgs a) {"
        + " var t = new System.Data.DataTable(); t.Columns.Add(\"id\"); t.Columns.Add(\"start\", typeof(DateTime)); t.Columns.Add(\"end\", typeof(DateTime)); t.Columns.Add(\"name\");"
        + " t.Rows.Add(\"1\", new DateTime(2024, 3, 4, 10, 0, 0), new DateTime(2024, 3, 4, 12, 0, 0), \"Meeting\"); if (!IsPostBack) m.StartDate = new DateTime(2024, 3, 1); m.DataSource = t; m.DataBind();"
        + " m.EventClick += (o, e) => Log(\"click \" + e.Event.Value + \" \" + e.Event.Tag[\"id\"]);"
        + " m.EventDoubleClick += (o, e) => Log(\"dblclick \" + e.Event.Text);"
        + " m.EventRightClick += (o, e) => Log(\"right \" + e.Value + \" \" + e.Start.ToString(\"s\"));"
        + " m.EventSelect += (o, e) => Log(\"select \" + ((DayPilot.Web.Ui.Events.EventSelectEventArgs) e).Change + \" \" + m.SelectedEvents.Count);"
        + " m.EventMove += (o, e) => Log(\"move \" + e.Event.Value + \" \" + e.NewStart.ToString(\"s\"));"
        + " m.EventResize += (o, e) => Log(\"resize \" + e.NewEnd.ToString(\"s\"));"
        + " m.EventMenuClick += (o, e) => Log(\"menu \" + e.Command + \" \" + e.Event.Value);"
        + " m.TimeRangeSelected += (o, e) => Log(\"range \" + e.Start.ToString(\"s\") + \" \" + e.End.ToString(\"s\"));"
        + " m.TimeRangeDoubleClick += (o, e) => Log(\"rangedbl \" + e.End.ToString(\"s\"));"
        + " m.TimeRangeMenuClick += (o, e) => Log(\"rangemenu \" + e.Command + \" \" + e.Start.ToString(\"s\"));"
        + " m.HeaderClick += (o, e) => Log(\"header \" + e.DayOfWeek);"
        + " m.Command += (o, e) => { if (e.Command == \"next\") m.StartDate = m.StartDate.AddMonths(1);"
        + " if (e.Command == \"select\") m.SelectedEvents = new System.Collections.Generic.List<DayPilot.Web.Ui.Events.Common.EventInfo> { DayPilot.Web.Ui.Events.Common.EventInfo.Create(\"1\") }; Log(\"command \" + e.Command); };"
        + "} void Log(string text) { log.Text = text; m.UpdateWithMessage(text); }</script>"
        + "<form runat=\"server\"><asp:Label ID=\"log\" runat=\"server\" /><DayPilot:DayPilotMonth ID=\"m\" runat=\"server\""
        + " DataStartField=\"start\" DataEndField=\"end\" DataTextField=\"name\" DataValueField=\"id\" DataTagFields=\"id\" /></form>";

    /// <summary>
    /// Lazy builds the application directory and host on first use, so all tests in the class share
    /// one application domain and pay the start-up cost once.
    /// </summary>
    private static readonly Lazy<MonthHost> Host = new Lazy<MonthHost>(() =>
    {
        string dir = Path.Combine(Path.GetTempPath(), "monthtest" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dir, "bin"));
        foreach (string file in new[] { typeof(DayPilotMonth).Assembly.Location, typeof(MonthHost).Assembly.Location })
            File.Copy(file, Path.Combine(dir, "bin", Path.GetFileName(file)));
        File.WriteAllText(Path.Combine(dir, "month.aspx"), Page);
        return (MonthHost) ApplicationHost.CreateApplicationHost(typeof(MonthHost), "/", dir);
    });

    /// <summary>
    /// The client-side form of the event bound in Page_Load, including the id tag that
    /// DataTagFields adds.
    /// </summary>
    private const string Ev = "{\"value\":\"1\",\"start\":\"2024-03-04T10:00:00\",\"end\":\"2024-03-04T12:00:00\",\"text\":\"Meeting\",\"resource\":null,\"isAllDay\":0,\"tag\":{\"id\":\"1\"},\"recurrentMasterId\":null}";

    private static string Field(string html, string name)
    {
        // Finds a hidden input by name and returns its value attribute; a missing field gives an
        // empty string so the form can still be built.
        int start = html.IndexOf("name=\"" + name + "\"");
        if (start < 0) return "";
        // 7 is the length of value=" so start lands on the first character of the value.
        start = html.IndexOf("value=\"", start) + 7;
        return html.Substring(start, html.IndexOf('"', start) - start);
    }

    private static string Script(string html, string property)
    {
        // 5 is the length of "m." plus " = ", so start lands on the assigned value.
        int start = html.IndexOf("m." + property + " = ") + property.Length + 5;
        return html.Substring(start, html.IndexOf(";\n", start) - start).TrimEnd('\r');
    }

    /// <summary>Loads the page, then sends the action the way Month.js does (callback, or postback when postBack is set).</summary>
    private static string Send(string action, string parameters, bool postBack = false)
    {
        // Each action gets a new GET, so the view state and hashes always match a first load with
        // StartDate 2024-03-01.
        string page = Host.Value.Request(null);
        // Mirrors what Month.js sends: the action and its parameters, plus a header with the
        // visible start, one selected event and the hashes the page rendered.
        string request = "JSON{\"action\":\"" + action + "\",\"parameters\":" + parameters + ",\"data\":null,\"header\":{\"startDate\":\"2024-03-01T00:00:00\","
            + "\"selected\":[" + Ev + "],\"clientState\":{},\"hashes\":" + Script(page, "hashes") + "}}";
        // Postbacks go through __EVENTTARGET and __EVENTARGUMENT, callbacks through __CALLBACKID
        // and __CALLBACKPARAM; both name the control m.
        string form = "__VIEWSTATE=" + HttpUtility.UrlEncode(Field(page, "__VIEWSTATE")) + "&__EVENTVALIDATION=" + HttpUtility.UrlEncode(Field(page, "__EVENTVALIDATION"))
            + (postBack ? "&__EVENTTARGET=m&__EVENTARGUMENT=" : "&__CALLBACKID=m&__CALLBACKPARAM=") + HttpUtility.UrlEncode(request);
        return Host.Value.Request(form);
    }

    private static JsonData Answer(string action, string parameters)
    {
        string answer = Send(action, parameters);
        // The callback response has a prefix before the JSON, so parsing starts at the first
        // brace.
        return SimpleJsonDeserializer.Deserialize(answer.Substring(answer.IndexOf('{')));
    }

    [Fact]
    public void PageCreatesTheClientObjectWithItsEvents()
    {
        string html = Host.Value.Request(null);

        Assert.Contains("var m = new DayPilot.Month('m');", html);
        Assert.Contains("WebForm_DoCallback('m',arg,DayPilot.Month.callBackResult,ctx,DayPilot.Month.callBackError,true)", html);
        Assert.Contains("__doPostBack", html);
        // events and tagFields are read from the script's assignments to m.
        JsonData events = SimpleJsonDeserializer.Deserialize(Script(html, "events"));
        Assert.Equal("Meeting", (string) events[0]["Text"]);
        Assert.Equal("2024-03-04T10:00:00", (string) events[0]["Start"]);
        // DataTagFields="id" is emitted as a JSON array of field names.
        Assert.Equal("[\"id\"]", Script(html, "tagFields"));
        Assert.Contains("m.init();", html);
    }

    [Theory]
    [InlineData("EventClick", "{\"e\":" + Ev + "}", "click 1 1")]
    [InlineData("EventDoubleClick", "{\"e\":" + Ev + "}", "dblclick Meeting")]
    [InlineData("EventRightClick", Ev, "right 1 2024-03-04T10:00:00")]
    [InlineData("EventSelect", "{\"e\":" + Ev + ",\"change\":\"deselected\"}", "select Deselected 1")]
    [InlineData("EventMove", "{\"e\":" + Ev + ",\"newStart\":\"2024-03-06T10:00:00\",\"newEnd\":\"2024-03-06T12:00:00\"}", "move 1 2024-03-06T10:00:00")]
    [InlineData("EventResize", "{\"e\":" + Ev + ",\"newStart\":\"2024-03-04T10:00:00\",\"newEnd\":\"2024-03-05T12:00:00\"}", "resize 2024-03-05T12:00:00")]
    [InlineData("EventMenuClick", "{\"e\":" + Ev + ",\"command\":\"delete\"}", "menu delete 1")]
    [InlineData("TimeRangeSelected", "{\"start\":\"2024-03-05T00:00:00\",\"end\":\"2024-03-07T00:00:00\"}", "range 2024-03-05T00:00:00 2024-03-07T00:00:00")]
    [InlineData("TimeRangeDoubleClick", "{\"start\":\"2024-03-05T00:00:00\",\"end\":\"2024-03-06T00:00:00\"}", "rangedbl 2024-03-06T00:00:00")]
    [InlineData("TimeRangeMenuClick", "{\"selection\":{\"start\":\"2024-03-05T00:00:00\",\"end\":\"2024-03-06T00:00:00\"},\"command\":\"create\"}", "rangemenu create 2024-03-05T00:00:00")]
    [InlineData("HeaderClick", "{\"day\":3}", "header Wednesday")]
    [InlineData("Command", "{\"command\":\"select\"}", "command select")]
    public void CallbackReachesTheHandlerOfEachAction(string action, string parameters, string reached)
    {
        // EventRightClick is sent the bare event object rather than one wrapped in e, and
        // HeaderClick's day 3 maps to Wednesday in DayOfWeek numbering.
        JsonData answer = Answer(action, parameters);

        // Message is the text Log passed to UpdateWithMessage, so it shows which handler ran and
        // what arguments it parsed.
        Assert.Equal(reached, (string) answer["Message"]);
        // Every answer carries the bound events and the selected event 1.
        Assert.Equal("Meeting", (string) answer["Events"][0]["Text"]);
        Assert.Equal("1", (string) answer["SelectedEvents"][0]["value"]);
    }

    [Fact]
    public void UpdateIsFullOnlyWhenTheHandlerChangesTheLayout()
    {
        // Both requests start from March, because Send reloads the page each time.
        JsonData same = Answer("Command", "{\"command\":\"refresh\"}");
        JsonData next = Answer("Command", "{\"command\":\"next\"}");

        // refresh leaves StartDate unchanged, so the update is incremental and carries no
        // StartDate.
        Assert.Equal("Incremental", (string) same["UpdateType"]);
        Assert.Null(same["StartDate"]);
        // next moves StartDate a month ahead, which forces a full update carrying the new start
        // and a VsUpdate value.
        Assert.Equal("Full", (string) next["UpdateType"]);
        Assert.Equal("2024-04-01T00:00:00", (string) next["StartDate"]);
        Assert.NotNull(next["VsUpdate"]);
    }

    [Fact]
    public void PostBackRaisesTheSameHandler()
    {
        // day 0 is Sunday; the postback renders the whole page, with the label showing the
        // handler's text.
        string html = Send("HeaderClick", "{\"day\":0}", true);

        Assert.Contains(">header Sunday<", html);
        // The full page creates the client object again after a postback.
        Assert.Contains("var m = new DayPilot.Month('m');", html);
    }
}
