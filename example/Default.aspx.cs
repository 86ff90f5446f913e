/*
 * Runs a month calendar page over one in-memory event table that every request shares. The table
 * is built once with sample rows, and each request binds a copy of it to DayPilotMonth1 while
 * holding a lock on the table. Handlers for moves, resizes, menu commands and time selections
 * change the table under the same lock, bind again and ask the control to update, often with a
 * message. Render handlers set colors and bubble HTML, and the export button sends the calendar as
 * a PNG download.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using DayPilot.Web.Ui.Enums;
using DayPilot.Web.Ui.Events;
using DayPilot.Web.Ui.Events.Bubble;
using Month = DayPilot.Web.Ui.Events.Month;

public partial class ExamplePage : Page
{
    // The event table lives as long as the application.
    private static readonly DataTable Table = CreateTable();

    /// <summary>
    /// Builds the sample rows relative to the current month, so the calendar shows events whenever
    /// the page is opened.
    /// </summary>
    private static DataTable CreateTable()
    {
        var table = new DataTable();
        table.Columns.Add("id", typeof(string));
        table.Columns.Add("start", typeof(DateTime));
        table.Columns.Add("end", typeof(DateTime));
        table.Columns.Add("name", typeof(string));
        table.Columns.Add("color", typeof(string));
        table.Columns.Add("recurrence", typeof(string));

        DateTime first = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        // Finds the first Monday on or after the 1st. If the 1st is a Wednesday (3), (1 - 3 + 7) %
        // 7 = 5, so monday is the 6th; if the 1st is a Monday, the offset is 0.
        DateTime monday = first.AddDays(((int) DayOfWeek.Monday - (int) first.DayOfWeek + 7) % 7);
        table.Rows.Add("1", first.AddDays(2).AddHours(9), first.AddDays(2).AddHours(10), "Dentist", "#F4C2C2", "");
        // Runs from midnight of the 10th to midnight of the 13th, three whole days.
        table.Rows.Add("2", first.AddDays(9), first.AddDays(12), "Conference", "#C2DFF4", "");
        // Starts on the Friday of the next week (monday + 11 days) and ends on the Wednesday after
        // it (monday + 16), so it crosses a weekend.
        table.Rows.Add("3", monday.AddDays(11), monday.AddDays(16), "Trip over the weekend", "#C2F4C8", "");
        table.Rows.Add("4", monday.AddHours(8), monday.AddHours(9), "Standup", "#FFE4A0", "weekly 1 Monday times 6");
        // The timestamp is row 4's start plus 7 days, written in the sortable "s" form, and the
        // trailing 4 matches row 4's id.
        table.Rows.Add("5", monday.AddDays(7).AddHours(8), monday.AddDays(7).AddHours(9), "Standup", "#FFE4A0", "deleted " + monday.AddDays(7).AddHours(8).ToString("s") + " 4");
        // The timestamp is row 4's start plus 14 days, while the row's own times fall a day later
        // at 11:00.
        table.Rows.Add("6", monday.AddDays(15).AddHours(11), monday.AddDays(15).AddHours(12), "Standup (moved)", "#FFE4A0", "modified " + monday.AddDays(14).AddHours(8).ToString("s") + " 4");
        return table;
    }

    /// <summary>
    /// Binds on every request, postbacks included, so the handlers below start from current data.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        Bind();
    }

    private void Bind()
    {
        lock (Table)
        {
            // The control gets a copy, so other requests can change Table after the lock is
            // released without affecting this binding.
            DayPilotMonth1.DataSource = Table.Copy();
            DayPilotMonth1.DataBind();
        }
    }

    /// <summary>
    /// Linear scan that returns null when no row has the id. Callers must already hold the lock on
    /// Table.
    /// </summary>
    private static DataRow Find(string id)
    {
        foreach (DataRow row in Table.Rows)
            if ((string) row["id"] == id)
                return row;
        return null;
    }

    private static void Add(DateTime start, DateTime end, string name)
    {
        lock (Table)
        {
            // The id is the first 8 of the 32 hex digits of a new GUID. New rows get a fixed color
            // and no recurrence.
            Table.Rows.Add(Guid.NewGuid().ToString("N").Substring(0, 8), start, end, name, "#D0D0F8", "");
        }
    }

    private void Change(string id, DateTime start, DateTime end)
    {
        lock (Table)
        {
            // An unknown id leaves the table unchanged, but the page still rebinds.
            DataRow row = Find(id);
            if (row != null)
            {
                row["start"] = start;
                row["end"] = end;
            }
        }
        Bind();
    }

    protected void DayPilotMonth1_EventClick(object sender, EventClickEventArgs e)
    {
        Bind();
        DayPilotMonth1.UpdateWithMessage("Clicked: " + e.Event.Text);
    }

    protected void DayPilotMonth1_EventDoubleClick(object sender, EventClickEventArgs e)
    {
        // The text is HTML-encoded because it goes straight into the Info label.
        Info.Text = "Double-clicked: " + HttpUtility.HtmlEncode(e.Event.Text);
        Bind();
    }

    protected void DayPilotMonth1_EventRightClick(object sender, EventRightClickEventArgs e)
    {
        Bind();
        DayPilotMonth1.UpdateWithMessage("Right-clicked: " + e.Text);
    }

    protected void DayPilotMonth1_EventSelect(object sender, DayPilotEventArgs e)
    {
        // Throws InvalidCastException if the control passes any other argument type.
        var args = (EventSelectEventArgs) e;
        Bind();
        DayPilotMonth1.Update("Selected events: " + DayPilotMonth1.SelectedEvents.Count + " (" + args.Change + " " + args.Event.Text + ")", CallBackUpdateType.None);
    }

    protected void DayPilotMonth1_EventMove(object sender, EventMoveEventArgs e)
    {
        Change(e.Event.Value, e.NewStart, e.NewEnd);
        DayPilotMonth1.UpdateWithMessage("Moved: " + e.Event.Text);
    }

    protected void DayPilotMonth1_EventResize(object sender, EventResizeEventArgs e)
    {
        Change(e.Event.Value, e.NewStart, e.NewEnd);
        DayPilotMonth1.Update();
    }

    protected void DayPilotMonth1_EventMenuClick(object sender, EventMenuClickEventArgs e)
    {
        lock (Table)
        {
            // When the clicked event has no value, the row is looked up by its series id, so the
            // command applies to the series row. Other commands change nothing but are still
            // reported.
            DataRow row = Find(e.Event.Value ?? e.Event.RecurrentMasterId);
            if (row != null && e.Command == "delete")
                Table.Rows.Remove(row);
            else if (row != null && e.Command == "done")
                row["color"] = "#C0C0C0";
        }
        Bind();
        DayPilotMonth1.UpdateWithMessage(e.Command + ": " + e.Event.Text);
    }

    protected void DayPilotMonth1_TimeRangeSelected(object sender, TimeRangeSelectedEventArgs e)
    {
        Add(e.Start, e.End, "New event");
        Bind();
        DayPilotMonth1.Update();
    }

    protected void DayPilotMonth1_TimeRangeDoubleClick(object sender, Month.TimeRangeDoubleClickEventArgs e)
    {
        Add(e.Start, e.End, "Double-clicked event");
        Bind();
        DayPilotMonth1.Update();
    }

    protected void DayPilotMonth1_TimeRangeMenuClick(object sender, Month.TimeRangeMenuClickEventArgs e)
    {
        // Other commands only rebind.
        if (e.Command == "create")
            Add(e.Start, e.End, "Created from the menu");
        Bind();
        DayPilotMonth1.Update();
    }

    protected void DayPilotMonth1_HeaderClick(object sender, Month.HeaderClickEventArgs e)
    {
        Bind();
        DayPilotMonth1.UpdateWithMessage("Header clicked: " + e.DayOfWeek);
    }

    protected void DayPilotMonth1_Command(object sender, CommandEventArgs e)
    {
        switch (e.Command)
        {
            case "previous":
                // Moves the shown month back by one; "next" moves it forward and "today" jumps to
                // the current date. Other commands leave StartDate unchanged.
                DayPilotMonth1.StartDate = DayPilotMonth1.StartDate.AddMonths(-1);
                break;
            case "next":
                DayPilotMonth1.StartDate = DayPilotMonth1.StartDate.AddMonths(1);
                break;
            case "today":
                DayPilotMonth1.StartDate = DateTime.Today;
                break;
        }
        // "refresh" (AutoRefresh) only loads the table again.
        Bind();
        DayPilotMonth1.Update();
    }

    protected void DayPilotMonth1_BeforeEventRender(object sender, Month.BeforeEventRenderEventArgs e)
    {
        // The background comes from the event's "color" tag, which is the row's color column.
        e.BackgroundColor = e.Tag["color"];
        if (e.Value == "1")
            e.StaticBubbleHTML = "<b>Dentist</b><br/>Bring the insurance card.";
    }

    protected void DayPilotMonth1_BeforeCellRender(object sender, Month.BeforeCellRenderEventArgs e)
    {
        // Only the cell whose start equals today's midnight is highlighted.
        if (e.Start == DateTime.Today)
            e.BackgroundColor = "#FFD8A8";
    }

    protected void DayPilotMonth1_BeforeHeaderRender(object sender, Month.BeforeHeaderRenderEventArgs e)
    {
        if (e.DayOfWeek == DayOfWeek.Saturday || e.DayOfWeek == DayOfWeek.Sunday)
            e.BackgroundColor = "#F0D890";
    }

    protected void Bubble1_RenderEventBubble(object sender, RenderEventBubbleEventArgs e)
    {
        // The text and id are HTML-encoded before going into the markup, and the times use the
        // current culture's "g" format.
        e.InnerHTML = "<b>" + HttpUtility.HtmlEncode(e.Text) + "</b><br/>" + e.Start.ToString("g") + " - " + e.End.ToString("g")
                      + "<br/>Id: " + HttpUtility.HtmlEncode(e.Value);
    }

    protected void ExportButton_Click(object sender, EventArgs e)
    {
        Bind();
        // Drops any page output written so far, so the response holds only the image.
        Response.Clear();
        Response.ContentType = "image/png";
        Response.AddHeader("Content-Disposition", "attachment; filename=month.png");
        DayPilotMonth1.Export(System.Drawing.Imaging.ImageFormat.Png).WriteTo(Response.OutputStream);
        // Ends the response so that no page markup follows the PNG bytes.
        Response.End();
    }
}
