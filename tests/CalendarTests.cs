/*
 * Checks DayPilotCalendar rendering in two ways: ExportBitmap output is probed pixel by pixel at
 * coordinates derived from the fixed layout that Calendar sets up, and design-time HTML from
 * DayPilotCalendarDesigner is counted with regular expressions. Both the Days view and the
 * Resources view are covered; the Resources view uses a two-level column tree built by
 * ResourcesCalendar. Colours assigned in BeforeEventRender or BeforeCellRender handlers show which
 * event or cell painted a given pixel.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Drawing;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;
using DayPilot.Web.Ui;
using DayPilot.Web.Ui.Design;
using DayPilot.Web.Ui.Enums;
using DayPilot.Web.Ui.Enums.Calendar;
using Xunit;

public class CalendarTests
{
    public class Ev
    {
        public string Id { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public bool AllDay { get; set; }
    }

    private static readonly DateTime Monday = new DateTime(2024, 1, 1);

    // 9:00-18:00, 40px an hour, header: one 20px row plus the all-day row when shown
    private static DayPilotCalendar Calendar(ViewTypeEnum view, int width)
    {
        // BusinessHoursNoScroll puts the whole 9:00-18:00 span into the image, and every pixel
        // calculation below depends on that.
        return new DayPilotCalendar { ViewType = view, StartDate = Monday, Width = Unit.Pixel(width), HeightSpec = HeightSpecEnum.BusinessHoursNoScroll };
    }

    private static DayPilotCalendar ResourcesCalendar()
    {
        // 840px minus the 40px hour axis leaves 800px, so the four leaf columns come out 200px
        // each.
        var c = Calendar(ViewTypeEnum.Resources, 840);
        // Two header levels make both the building row and the room row render; only the rooms are
        // leaves.
        c.HeaderLevels = 2;
        foreach (string b in new[] {"A", "B"})
        {
            var parent = new Column("Building " + b, b);
            parent.Children.Add(new Column("Room " + b + "1", b + "1"));
            parent.Children.Add(new Column("Room " + b + "2", b + "2"));
            c.Columns.Add(parent);
        }
        return c;
    }

    private static string DesignTimeHtml(DayPilotCalendar calendar)
    {
        // Mono's DataBoundControlDesigner throws in its constructor, Initialize and Dispose.
        var designer = (DayPilotCalendarDesigner) FormatterServices.GetUninitializedObject(typeof (DayPilotCalendarDesigner));
        // ComponentDesigner's finalizer would call Dispose when the designer is collected;
        // suppressing it keeps that call from ever happening.
        GC.SuppressFinalize(designer);
        // Sets the private field behind Component so GetDesignTimeHtml renders this calendar; the
        // helper therefore depends on that field name in the framework's ComponentDesigner.
        typeof (ComponentDesigner).GetField("_component", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(designer, calendar);
        return designer.GetDesignTimeHtml();
    }

    private static void AssertColor(string html, Bitmap bitmap, int x, int y)
    {
        // Compares ARGB integers because Color equality treats a named colour and the same ARGB
        // value as different.
        Assert.Equal(ColorTranslator.FromHtml(html).ToArgb(), bitmap.GetPixel(x, y).ToArgb());
    }

    [Fact]
    public void ExportPutsOverlappingEventsSideBySideAndAllDayEventsInTheHeader()
    {
        var c = Calendar(ViewTypeEnum.Days, 800);
        c.Days = 2;
        c.ShowAllDayEvents = true;
        c.DataStartField = "Start";
        c.DataEndField = "End";
        c.DataTextField = "Id";
        c.DataValueField = "Id";
        c.DataAllDayField = "AllDay";
        // a (10:00-12:00) and b (11:00-13:00) overlap from 11:00 to 12:00 on Monday; c is an
        // all-day event on Tuesday.
        c.DataSource = new ArrayList
        {
            new Ev {Id = "a", Start = Monday.AddHours(10), End = Monday.AddHours(12)},
            new Ev {Id = "b", Start = Monday.AddHours(11), End = Monday.AddHours(13)},
            new Ev {Id = "c", Start = Monday.AddDays(1), End = Monday.AddDays(2), AllDay = true},
        };
        var colors = new Hashtable {{"a", "#FF0000"}, {"b", "#0000FF"}, {"c", "#00FF00"}};
        // e.Value comes from the Id field, so each event is painted in its own colour from the
        // table.
        c.BeforeEventRender += (sender, e) => e.BackgroundColor = (string) colors[e.Value];
        c.DataBind();

        Bitmap bitmap = c.ExportBitmap();

        // 11:30; day columns are 380px wide from x = 40
        int y = bitmap.Height - 2 - (int) (6.5 * 40);
        // The two events share the 380px column at 190px each, so a's centre is 95px in and b's is
        // 285px in.
        AssertColor("#FF0000", bitmap, 40 + 95, y);
        AssertColor("#0000FF", bitmap, 40 + 285, y);
        // the all-day row lies under the 20px day header
        AssertColor("#00FF00", bitmap, 420 + 95, 20 + 24);
        // The all-day event must not also be drawn in Tuesday's time grid at 11:30.
        Assert.NotEqual(Color.FromArgb(0, 255, 0).ToArgb(), bitmap.GetPixel(420 + 95, y).ToArgb());
    }

    [Fact]
    public void ResourcesExportHasOneColumnPerLeaf()
    {
        var c = ResourcesCalendar();
        var colors = new Hashtable {{"A1", "#FF0000"}, {"A2", "#00FF00"}, {"B1", "#0000FF"}, {"B2", "#FFFF00"}};
        // ColumnId is the leaf's value, so each room paints its cells in its own colour.
        c.BeforeCellRender += (sender, e) => e.BackgroundColor = (string) colors[e.ColumnId];

        Bitmap bitmap = c.ExportBitmap();

        // four 200px columns from x = 40, in the middle of a cell
        string[] leaves = {"A1", "A2", "B1", "B2"};
        for (int i = 0; i < leaves.Length; i++)
            AssertColor((string) colors[leaves[i]], bitmap, 40 + 200 * i + 100, bitmap.Height - 30);
    }

    [Fact]
    public void DesignerShowsOneHeaderCellPerDayAndOneRowPerCell()
    {
        var c = Calendar(ViewTypeEnum.Days, 800);
        c.Days = 7;
        // 15-minute cells across 9:00-18:00 give 9 * 4 = 36 rows per day.
        c.CellDuration = 15;

        string html = DesignTimeHtml(c);

        // Each day header carries one headerClick(this) handler, so this count is the number of
        // header cells.
        Assert.Equal(7, Regex.Matches(html, @"headerClick\(this\)").Count);
        var cells = Regex.Matches(html, @" start=""\d{4}-\d\d-\d\dT(\d\d:\d\d)");
        // One start attribute per cell: 7 days * 36 rows = 252.
        Assert.Equal(7 * 9 * 4, cells.Count);
        var times = new Hashtable();
        foreach (Match m in cells)
            times[m.Groups[1].Value] = true;
        // Only the time-of-day part is kept, so the same 36 slots must repeat on every day.
        Assert.Equal(9 * 4, times.Count);
    }

    [Fact]
    public void DesignerShowsBothHeaderLevelsOfResources()
    {
        string html = DesignTimeHtml(ResourcesCalendar());

        // Each building header spans its two rooms, and each room header spans one column.
        Assert.Equal(2, Regex.Matches(html, @"colspan=""2"" dpVal=""\w"" dpName=""Building").Count);
        Assert.Equal(4, Regex.Matches(html, @"colspan=""1"" dpVal=""\w\d"" dpName=""Room").Count);
    }
}
