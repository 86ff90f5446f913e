using System;
using System.Data;
using System.Drawing;
using DayPilot.Web.Ui;
using DayPilot.Web.Ui.Enums;
using Xunit;

public class MonthExportTests
{
    // March 2024 with weeks from Sunday: six rows from Feb 25 to Apr 6, columns 100 px wide.
    private static DayPilotMonth BoundMonth(StackingMode mode)
    {
        var table = new DataTable();
        table.Columns.Add("id", typeof(string));
        table.Columns.Add("start", typeof(DateTime));
        table.Columns.Add("end", typeof(DateTime));
        table.Columns.Add("name", typeof(string));
        table.Rows.Add("a", new DateTime(2024, 3, 6, 10, 0, 0), new DateTime(2024, 3, 6, 11, 0, 0), "A");
        table.Rows.Add("b", new DateTime(2024, 3, 8), new DateTime(2024, 3, 12), "B");

        var month = new DayPilotMonth
        {
            StartDate = new DateTime(2024, 3, 1), WeekStarts = WeekStartsEnum.Sunday, Width = Unit(700),
            EventStackingMode = mode, DataSource = table,
            DataStartField = "start", DataEndField = "end", DataTextField = "name", DataValueField = "id"
        };
        month.BeforeEventRender += (sender, e) => e.BackgroundColor = e.Value == "a" ? "#FF0000" : "#0000FF";
        month.DataBind();
        return month;
    }

    private static System.Web.UI.WebControls.Unit Unit(int px)
    {
        return System.Web.UI.WebControls.Unit.Pixel(px);
    }

    private static bool Is(Bitmap b, int x, int y, string html)
    {
        return b.GetPixel(x, y).ToArgb() == ColorTranslator.FromHtml(html).ToArgb();
    }

    [Fact]
    public void ExportsTheMonthWithItsEvents()
    {
        Bitmap b = BoundMonth(StackingMode.Row).ExportBitmap();

        Assert.Equal(700, b.Width);
        Assert.Equal(20 + 6 * 100, b.Height);
        // A: Wednesday Mar 6, row 1, first line; painted in the colour its handler set.
        int lineTop = 20 + 100 + 16;
        Assert.True(Is(b, 3 * 100 + 40, lineTop + 2, "#FF0000"));
        // B runs from Friday Mar 8 into the next week row: Monday Mar 11 holds its second part.
        Assert.True(Is(b, 1 * 100 + 40, 20 + 2 * 100 + 16 + 2, "#0000FF"));
        // Sunday Mar 3 is a weekend cell.
        Assert.True(Is(b, 50, 20 + 100 + 80, "#FFF4BC"));
    }

    [Fact]
    public void CellStackingDrawsAnEventInItsStartDayOnly()
    {
        Bitmap b = BoundMonth(StackingMode.Cell).ExportBitmap();

        int lineTop = 20 + 100 + 16;
        Assert.True(Is(b, 5 * 100 + 40, lineTop + 2, "#0000FF"));
        Assert.False(Is(b, 6 * 100 + 40, lineTop + 2, "#0000FF"));
        Assert.False(Is(b, 1 * 100 + 40, lineTop + 100 + 2, "#0000FF"));
    }
}
