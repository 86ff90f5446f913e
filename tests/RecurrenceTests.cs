/*
 * Checks how DayPilotMonth expands recurring events within the visible December 2026 view. Month
 * builds a data table from flat groups of four values, and Shown binds the control and lists each
 * displayed item sorted by start. The tests cover series given as rule strings, a rule supplied by
 * a BeforeEventRecurrence handler, and a string that cannot be parsed.
 */
using System;
using System.Data;
using System.Linq;
using DayPilot.Web.Ui;
using DayPilot.Web.Ui.Data;
using DayPilot.Web.Ui.Enums;
using DayPilot.Web.Ui.Recurrence;
using Xunit;

public class RecurrenceTests
{
    private static DayPilotMonth Month(params object[] rows)
    {
        var table = new DataTable();
        // Columns are added without a type, so every value, dates included, goes in as a string.
        foreach (string c in new[] {"id", "start", "end", "recur"})
            table.Columns.Add(c);
        for (int i = 0; i < rows.Length; i += 4)
            table.Rows.Add(rows[i], rows[i + 1], rows[i + 2], rows[i + 3]);
        return new DayPilotMonth
        {
            DataSource = table, DataValueField = "id", DataTextField = "id", DataStartField = "start", DataEndField = "end",
            StartDate = new DateTime(2026, 12, 1), WeekStarts = WeekStartsEnum.Monday
        };
    }

    private static string[] Shown(DayPilotMonth m)
    {
        m.DataBind();
        // The sort key skips the value, so items are ordered by start time; generated occurrences
        // are expected with an empty value, which is why the expected lines begin with a space.
        return m.Items.Cast<Event>().Select(e => e.Value + " " + e.Start.ToString("s") + " " + e.End.ToString("s") + " " + e.Recurrent + " " + e.RecurrentMasterId)
            .OrderBy(s => s.Substring(s.IndexOf(' '))).ToArray();
    }

    [Fact]
    public void SeriesShowWithExceptionsInVisibleRange()
    {
        // d runs Dec 1-5; del removes Dec 3 and mod moves Dec 4 to Dec 20. w starts on Wednesday
        // Dec 2, which is not a listed day, so it shows only on Dec 3, 7 and 10. mo, starting in
        // October, lands on Dec 15, and in moves the Jan 15 occurrence into the view on Dec 28.
        var m = Month(
            "d", "2026-12-01T09:00:00", "2026-12-01T10:00:00", "daily 1 times 5",
            "w", "2026-12-02T09:00:00", "2026-12-02T09:30:00", "weekly 1 Monday,Thursday until 2026-12-10",
            "mo", "2026-10-15T12:00:00", "2026-10-15T13:00:00", "monthly 1",
            "del", "2026-12-03T09:00:00", "2026-12-03T10:00:00", "deleted 2026-12-03T09:00:00 d",
            "mod", "2026-12-20T14:00:00", "2026-12-20T16:00:00", "modified 2026-12-04T09:00:00 d",
            "in", "2026-12-28T12:00:00", "2026-12-28T13:00:00", "modified 2027-01-15T12:00:00 mo");
        m.DataRecurrenceField = "recur";
        Assert.Equal(new[]
        {
            " 2026-12-01T09:00:00 2026-12-01T10:00:00 True d",
            " 2026-12-02T09:00:00 2026-12-02T10:00:00 True d",
            " 2026-12-03T09:00:00 2026-12-03T09:30:00 True w",
            " 2026-12-05T09:00:00 2026-12-05T10:00:00 True d",
            " 2026-12-07T09:00:00 2026-12-07T09:30:00 True w",
            " 2026-12-10T09:00:00 2026-12-10T09:30:00 True w",
            " 2026-12-15T12:00:00 2026-12-15T13:00:00 True mo",
            "mod 2026-12-20T14:00:00 2026-12-20T16:00:00 True d",
            "in 2026-12-28T12:00:00 2026-12-28T13:00:00 True mo"
        }, Shown(m));
    }

    [Fact]
    public void HandlerRuleGivesSameSeriesAsString()
    {
        // every second week counted from Monday (WeekStarts): the Sundays are the 6th and the 20th
        var byString = Month("w", "2026-12-02T08:00:00", "2026-12-02T09:00:00", "weekly 2 Sunday,Wednesday times 4");
        byString.DataRecurrenceField = "recur";
        var byRule = Month("w", "2026-12-02T08:00:00", "2026-12-02T09:00:00", null);
        // No DataRecurrenceField is set here, so the handler alone supplies the rule.
        byRule.BeforeEventRecurrence += ea => ea.Rule = RecurrenceRule.Weekly(2, DayOfWeek.Sunday, DayOfWeek.Wednesday).Times(4);
        var shown = Shown(byRule);
        // Substring(1, 10) skips the leading space left by the empty value and keeps the date.
        Assert.Equal(new[] {"2026-12-02", "2026-12-06", "2026-12-16", "2026-12-20"}, shown.Select(s => s.Substring(1, 10)));
        Assert.Equal(Shown(byString), shown);
    }

    [Fact]
    public void UnparsableStringIsRefused()
    {
        var m = Month("x", "2026-12-01T09:00:00", "2026-12-01T10:00:00", "every day");
        m.DataRecurrenceField = "recur";
        // The exception message must quote the rejected text.
        Assert.Contains("'every day'", Assert.Throws<FormatException>(() => m.DataBind()).Message);
    }
}
