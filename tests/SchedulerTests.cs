/*
 * Tests how the scheduler time header turns a start date, day count and cell duration into header
 * rows. One helper builds a scheduler with 10-pixel cells and Monday week starts. Another prepares
 * the timeline, then the group lines, and returns the group rows in the order the groups were
 * added, followed by the cell row. Cells flattens a row into one string, so each test can compare
 * start, end, left and width at once.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Threading;
using DayPilot.Json;
using DayPilot.Web.Ui;
using DayPilot.Web.Ui.Data;
using DayPilot.Web.Ui.Enums;
using DayPilot.Web.Ui.Enums.Scheduler;
using Xunit;

public class SchedulerTests
{
    private static DayPilotScheduler Scheduler(DateTime start, int days, int cellDuration, params GroupByEnum[] groups)
    {
        // A cell width of 10 makes widths easy to trace: a group's width is ten times the number
        // of visible cells it spans.
        var s = new DayPilotScheduler { StartDate = start, DaysHorizontally = days, CellDuration = cellDuration, CellWidth = 10, WeekStarts = WeekStartsEnum.Monday };
        foreach (var g in groups)
            s.TimeHeaders.Add(new TimeHeader { GroupBy = g });
        return s;
    }

    private static ArrayList Rows(DayPilotScheduler s)
    {
        var header = new SchedulerTimeHeader(s);
        header.PrepareTimeline();
        header.PrepareGrouplines();
        return header.GetList();
    }

    // "start-end:left+width" per cell
    private static string Cells(object row)
    {
        var parts = new ArrayList();
        foreach (JsonData c in (JsonData) row)
            parts.Add(String.Format("{0:dd HH}-{1:dd HH}:{2}+{3}", (DateTime) c["Start"], (DateTime) c["End"], (int) c["Left"], (int) c["Width"]));
        return String.Join(" ", (string[]) parts.ToArray(typeof (string)));
    }

    [Fact]
    public void BusinessHoursOnlyKeepsWeekdayHoursAndDayGroupsSpanThem()
    {
        var s = Scheduler(new DateTime(2026, 12, 14), 7, 60, GroupByEnum.Day); // Monday
        s.ShowNonBusiness = false;
        var rows = Rows(s);

        var cells = (JsonData) rows[1];
        // Five weekdays times nine hours (9 through 17) gives 45 cells, because weekend days and
        // hours outside business time are dropped.
        Assert.Equal(5 * 9, cells.Count);
        foreach (JsonData c in cells)
        {
            var start = (DateTime) c["Start"];
            Assert.InRange(start.Hour, 9, 17);
            Assert.InRange((int) start.DayOfWeek, 1, 5);
        }
        // Each day group keeps its full-day start and end but spans only 9 visible cells, 9 × 10 =
        // 90 pixels. So the left positions step by 90, and Saturday and Sunday get no group.
        Assert.Equal("14 00-15 00:0+90 15 00-16 00:90+90 16 00-17 00:180+90 17 00-18 00:270+90 18 00-19 00:360+90", Cells(rows[0]));
    }

    [Fact]
    public void MonthAndWeekGroupsEndAtTheirBoundaryAndAtTheRangeEnd()
    {
        // Tuesday, January 27 to Saturday, February 7.
        var rows = Rows(Scheduler(new DateTime(2026, 1, 27), 11, 1440, GroupByEnum.Month, GroupByEnum.Week));

        // January 27 to February 1 is 5 days, or 50 pixels. The second month group ends at the
        // range end, February 7, giving 6 days, or 60 pixels.
        Assert.Equal("27 00-01 00:0+50 01 00-07 00:50+60", Cells(rows[0]));
        // With Monday week starts, the first week runs from Tuesday to Monday, February 2, which
        // is 6 days. The last week is cut at February 7, leaving 5 days.
        Assert.Equal("27 00-02 00:0+60 02 00-07 00:60+50", Cells(rows[1]));
    }

    [Fact]
    public void BeforeTimeHeaderRenderCanHideACellAndChangeAGroupText()
    {
        var s = Scheduler(new DateTime(2026, 12, 14), 1, 60, GroupByEnum.Day);
        s.BeforeTimeHeaderRender += (sender, e) =>
        {
            // IsColGroup tells group cells apart from time cells, so only the day group's text
            // changes.
            if (e.IsColGroup) e.InnerHTML = "Monday";
            else if (e.Start.Hour == 12) e.Visible = false;
        };
        var rows = Rows(s);

        Assert.Equal("Monday", (string) ((JsonData) rows[0])[0]["InnerHTML"]);
        // Hiding the 12:00 cell removes it from the row, leaving 23 of the 24 hourly cells.
        Assert.Equal(23, ((JsonData) rows[1]).Count);
        Assert.DoesNotContain("14 12-", Cells(rows[1]));
    }

    [Fact]
    public void DaysViewRefusesGroupsOtherThanHourOrNone()
    {
        var s = Scheduler(new DateTime(2026, 12, 14), 1, 60, GroupByEnum.Day);
        s.ViewType = ViewTypeEnum.Days;
        // In the days view, asking for day grouping makes header preparation throw.
        Assert.Throws<ArgumentException>(() => Rows(s));
    }

    [Fact]
    public void YearGroupsFollowTheCultureCalendar()
    {
        var culture = Thread.CurrentThread.CurrentCulture;
        // The calendar follows the current thread culture, so the culture is switched here and
        // restored in the finally block, which keeps later tests on the previous culture.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("th-TH");
        try
        {
            Assert.IsType<ThaiBuddhistCalendar>(new DayPilotScheduler().Calendar);
            var rows = Rows(Scheduler(new DateTime(2026, 12, 28), 7, 1440, GroupByEnum.Year));
            // The year group splits at January 1. December 28 to 31 is 4 cells (40 pixels), and
            // January 1 to 3 is 3 cells (30 pixels).
            Assert.Equal("28 00-01 00:0+40 01 00-04 00:40+30", Cells(rows[0]));
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = culture;
        }
    }

    [Fact]
    public void HashChangesWithTheHeader()
    {
        Func<DayPilotScheduler, string> hash = s =>
        {
            // The hash is taken after the same preparation steps that Rows performs.
            var header = new SchedulerTimeHeader(s);
            header.PrepareTimeline();
            header.PrepareGrouplines();
            return header.GetHash();
        };
        var a = Scheduler(new DateTime(2026, 12, 14), 2, 60, GroupByEnum.Day);
        var b = Scheduler(new DateTime(2026, 12, 14), 2, 60, GroupByEnum.Day);
        Assert.Equal(hash(a), hash(b));
        b.HourNameBackColor = System.Drawing.Color.Red;
        // Changing only a colour alters the hash, so the hash covers styling as well as the cell
        // times.
        Assert.NotEqual(hash(a), hash(b));
    }
}
