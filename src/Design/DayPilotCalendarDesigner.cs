/*
 * Builds the HTML preview that the visual designer shows for a DayPilotCalendar control.
 * GetDesignTimeHtml takes the component being designed and fills a list of Day columns according
 * to the view type. It then renders nested tables into a string: an outer div, a header row and a
 * body that scrolls or not depending on HeightSpec. The header holds a corner cell, one row per
 * header level, an optional all-day row and, when the body scrolls, a right filler cell; the body
 * holds an optional hour-label table beside a grid of time cells. Almost every private property
 * forwards to the calendar field, and the render methods read the days list, so both are set
 * before any rendering. Cell and header rendering call the calendar's before-render hooks, so
 * colors, HTML and tooltips set there appear in the preview.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.Design.WebControls;
using DayPilot.Web.Ui.Data;
using DayPilot.Web.Ui.Enums;
using DayPilot.Utils;
using DayPilot.Web.Ui.Events;

namespace DayPilot.Web.Ui.Design
{
    /// <summary>
    /// Designer for DayPilotCalendar. It renders a static table preview and hides a few inherited
    /// properties from the designer's property list.
    /// </summary>
    public class DayPilotCalendarDesigner : DataBoundControlDesigner
    {

        /// <summary>
        /// The control being designed, assigned from Component at the start of each
        /// GetDesignTimeHtml call. Every forwarding property below reads from it.
        /// </summary>
        private DayPilotCalendar calendar;
        /// <summary>
        /// Columns of the preview, one Day per rendered column, rebuilt by loadDays on every
        /// GetDesignTimeHtml call before rendering starts.
        /// </summary>
        private List<Day> days;

        /// <summary>
        /// This and the other plain private properties read the matching setting from the calendar
        /// field, so they only work after GetDesignTimeHtml has assigned it.
        /// </summary>
        private int AllDayEventHeight
        {
            get { return calendar.AllDayEventHeight; }
        }

        /// <summary>
        /// Height of the all-day header row, sized for a single event row plus 2px above, between
        /// and below each row.
        /// </summary>
        internal int allDayHeaderHeight
        {
            get
            {
                const int rows = 1;

                // With rows = 1 this is AllDayEventHeight + 4; for example, 25 gives 1*25 + 2*2 =
                // 29.
                return rows * AllDayEventHeight + (rows + 1) * 2;
            }
        }

        private Color BackColor
        {
            get { return calendar.BackColor; }
        }

        private Color BorderColor
        {
            get { return calendar.BorderColor; }
        }

        private int BusinessBeginsHour
        {
            get { return calendar.BusinessBeginsHour; }
        }

        private int BusinessEndsHour
        {
            get { return calendar.BusinessEndsHour; }
        }

        private Color CellBorderColor
        {
            get { return calendar.CellBorderColor; }
        }

        private int CellDuration
        {
            get { return calendar.CellDuration; }
        }

        private int CellHeight
        {
            get { return calendar.CellHeight; }
        }

        private string ClientID
        {
            get { return calendar.ClientID; }
        }

        private string ClientObjectName
        {
            get { return calendar.ClientObjectName; }
        }

        private ColumnCollection Columns
        {
            get { return calendar.Columns; }
        }

        /// <summary>
        /// Always true, so the design-only branches in renderDayHeaderTable and
        /// renderEventsAndCells are always taken.
        /// </summary>
        private bool DesignMode
        {
            get { return true; }
        }

        private DateTime EndDate
        {
            get { return calendar.EndDate; }
        }

        private string HeaderDateFormat
        {
            get { return calendar.HeaderDateFormat; }
        }

        private Color HeaderFontColor
        {
            get { return calendar.HeaderFontColor; }
        }

        private string HeaderFontFamily
        {
            get { return calendar.HeaderFontFamily; }
        }

        private string HeaderFontSize
        {
            get { return calendar.HeaderFontSize; }
        }

        private int HeaderHeight
        {
            get { return calendar.HeaderHeight; }
        }

        private int HeaderLevels
        {
            get { return calendar.HeaderLevels; }
        }

        private int Height
        {
            get { return calendar.Height; }
        }

        private HeightSpecEnum HeightSpec
        {
            get { return calendar.HeightSpec; }
        }

        private Color HourBorderColor
        {
            get { return calendar.HourBorderColor; }
        }

        private Color HourFontColor
        {
            get { return calendar.HourFontColor; }
        }

        private string HourFontFamily
        {
            get { return calendar.HourFontFamily; }
        }

        private string HourFontSize
        {
            get { return calendar.HourFontSize; }
        }

        private Color HourHalfBorderColor
        {
            get { return calendar.HourHalfBorderColor; }
        }

        private Color HourNameBackColor
        {
            get { return calendar.HourNameBackColor; }
        }

        private Color HourNameBorderColor
        {
            get { return calendar.HourNameBorderColor; }
        }

        private int HourWidth
        {
            get { return calendar.HourWidth; }
        }

        private Color NonBusinessBackColor
        {
            get { return calendar.NonBusinessBackColor; }
        }

        private bool ShowAllDayEvents
        {
            get { return calendar.ShowAllDayEvents; }
        }

        private DateTime StartDate
        {
            get { return calendar.StartDate; }
        }

        private TimeFormat TimeFormat
        {
            get { return calendar.TimeFormat; }
        }

        /// <summary>
        /// Full height of the header area, used for the corner cell and the right filler cell so
        /// they match the day header table.
        /// </summary>
        internal int TotalHeaderHeight
        {
            get
            {
                // Each level adds HeaderHeight, plus 1px between levels; 2 levels of 20px give
                // 2*20 + 1 = 41. With all-day events and AllDayEventHeight 25 the result is 41 + 1
                // + 29 = 71.
                int height = HeaderLevels * HeaderHeight + (HeaderLevels - 1);
                if (ShowAllDayEvents)
                    return height + 1 + allDayHeaderHeight;
                else
                    return height;
            }
        }

        private DayPilot.Web.Ui.Enums.Calendar.ViewTypeEnum ViewType
        {
            get { return calendar.ViewType; }
        }

        /// <summary>
        /// Writes one grid cell for one column and time slot. Its background comes from the
        /// calendar's OnBeforeCellRender result, and the start, end and column attributes identify
        /// the slot.
        /// </summary>
        private void designAddHalfHourCell(HtmlTextWriter output, DateTime hour, bool hourStartsHere, bool isLast, Day d, bool rightBorder)
        {
            string hourstyle;
            // The hook receives the slot start and the column value, and its BackgroundColor fills
            // the cell and colors the hidden right border.
            var args = calendar.OnBeforeCellRender(hour, d.Value);

            // Rows flagged hourStartsHere get the HourHalfBorderColor bottom line; the last row of
            // each hour gets HourBorderColor.
            if (hourStartsHere)
            {
                hourstyle = ColorTranslator.ToHtml(HourHalfBorderColor);
            }
            else
            {
                hourstyle = ColorTranslator.ToHtml(HourBorderColor);
            }


            output.AddStyleAttribute("background-color", args.BackgroundColor);
            output.AddStyleAttribute("font-size", "1px");


            // Every column but the last gets a visible CellBorderColor divider. The last one gets
            // a 1px border in its own background color, which keeps the cell the same width
            // without a visible line.
            if (rightBorder)
            {
                output.AddStyleAttribute("border-right", "1px solid " + ColorTranslator.ToHtml(CellBorderColor));
            }
            else
            {
                output.AddStyleAttribute("border-right", "1px solid " + args.BackgroundColor);
            }

            output.AddAttribute("valign", "bottom");
            // Start and end are written in the JsDate format; end is start plus CellDuration, so a
            // 9:30 slot with a 30-minute duration ends at 10:00.
            output.AddAttribute("start", JsDate.FormatDateTime(hour));
            output.AddAttribute("end", JsDate.FormatDateTime(hour.AddMinutes(CellDuration)));
            // The column attribute is omitted when the column has no value.
            if (!String.IsNullOrEmpty(d.Value))
                output.AddAttribute("column", d.Value);
            output.AddStyleAttribute("height", CellHeight + "px");
            // 100 / days.Count is integer division done before the cast, so 7 columns give "14%"
            // and 3 give "33%". An empty days list would make the division throw.
            output.AddStyleAttribute("width", ((double)(100 / days.Count)).ToString(new System.Globalization.CultureInfo("en-us")) + "%");
            output.RenderBeginTag(HtmlTextWriterTag.Td);
            // The div is written with the raw writer methods and closed by its own "/>", so it
            // never goes on the tag stack. The RenderEndTag that follows therefore closes the td.
            output.WriteBeginTag("div");
            output.WriteAttribute("unselectable", "on");
            output.Write(" style");
            output.Write("=\"");
            output.WriteStyleAttribute("width", "100%");
            // The very last row of the grid has no bottom line.
            if (!isLast)
                output.WriteStyleAttribute("border-bottom", "1px solid " + hourstyle);
            output.Write('\"');
            output.Write("/");
            output.Write('>');
            output.RenderEndTag(); // div
        }

        /// <summary>
        /// Writes the cells of one grid row, one per column, all for the same time of day.
        /// </summary>
        private void designAddHalfHourCells(HtmlTextWriter output, DateTime hour, bool hourStartsHere, bool isLast)
        {
            foreach (var d in days)
            {
                // Combines the column's own date with the row's time of day, so each cell's start
                // attribute carries its column's date. In resource view that date may differ per
                // column.
                var date = new DateTime(d.Start.Year, d.Start.Month, d.Start.Day, hour.Hour, hour.Minute, 0);

                // Only the last column, found by its position in days, goes without a divider.
                var rightBorder = days.IndexOf(d) != days.Count - 1;

                designAddHalfHourCell(output, date, hourStartsHere, isLast, d, rightBorder);
            }
        }
        /// <summary>
        /// Writes one empty cell of the all-day header row for the given column, with the same
        /// width rule as the grid cells.
        /// </summary>
        private void designRenderAllDayEventsHeaderTd(Day d, HtmlTextWriter output)
        {
            bool lastOne = days.IndexOf(d) == days.Count - 1;

            output.AddAttribute("width", ((double)(100 / days.Count)).ToString(new CultureInfo("en-us")) + "%");
            output.AddStyleAttribute("overflow", "hidden");
            output.AddStyleAttribute("height", allDayHeaderHeight + "px");

            output.RenderBeginTag(HtmlTextWriterTag.Td);

            output.AddAttribute("unselectable", "on");
            output.AddStyleAttribute("-moz-user-select", "none");
            output.AddStyleAttribute("background-color", ColorTranslator.ToHtml(HourNameBackColor));
            output.AddStyleAttribute("cursor", "default");
            output.AddStyleAttribute("border-top", "1px solid " + ColorTranslator.ToHtml(BorderColor));
            // As in the grid, the last column's right border takes the background color so no line
            // shows.
            if (lastOne)
                output.AddStyleAttribute("border-right", "1px solid " + ColorTranslator.ToHtml(HourNameBackColor));
            else
                output.AddStyleAttribute("border-right", "1px solid " + ColorTranslator.ToHtml(BorderColor));
            output.AddStyleAttribute("height", allDayHeaderHeight + "px");
            output.AddStyleAttribute("overflow", "hidden");
            output.RenderBeginTag(HtmlTextWriterTag.Div);

            output.AddStyleAttribute("padding-left", "2px");
            output.AddStyleAttribute("padding-right", "2px");
            output.AddStyleAttribute("padding-top", "2px");
            output.AddAttribute("unselectable", "on");

            // Empty padded div; no events are drawn in the preview.
            output.RenderBeginTag(HtmlTextWriterTag.Div);
            output.RenderEndTag();

            // Closes the outer div, then the td.
            output.RenderEndTag();

            output.RenderEndTag();
        }

        /// <summary>
        /// Writes the all-day header row, one cell per entry in days.
        /// </summary>
        private void designRenderAllDayEventsHeaderTr(HtmlTextWriter output)
        {
            output.RenderBeginTag(HtmlTextWriterTag.Tr);

            foreach (var d in days)
            {
                designRenderAllDayEventsHeaderTd(d, output);
            }

            output.RenderEndTag();
        }

        /// <summary>
        /// Writes the time-cell grid. Each hour from VisibleStart up to but excluding VisibleEnd
        /// becomes 60 / CellDuration rows.
        /// </summary>
        private void designRenderCells(HtmlTextWriter output)
        {
            for (var hour = calendar.VisibleStart; hour < calendar.VisibleEnd; hour = hour.AddHours(1))
            {
                // Writes every slot of the hour except the last. With CellDuration 30 this is one
                // row at :00; with 15 it is rows at :00, :15 and :30. With 60 no rows are written
                // here. The loop assumes CellDuration divides 60: with 45, 60 / 45 is 1, so each
                // hour gets a single row at :00.
                for (int half = 0; half < (60 / CellDuration) - 1; half++)
                {
                    TimeSpan halfHour = new TimeSpan(0, CellDuration * half, 0);
                    output.AddStyleAttribute("-moz-user-select", "none");
                    output.AddStyleAttribute("-khtml-user-select", "none");

                    output.RenderBeginTag(HtmlTextWriterTag.Tr);
                    designAddHalfHourCells(output, hour + halfHour, true, false);
                    output.RenderEndTag();
                                
                }
                // Only the last row of each hour gets an explicit row height; the other rows rely
                // on their cells' CellHeight.
                output.AddStyleAttribute("height", CellHeight + "px");
                output.RenderBeginTag(HtmlTextWriterTag.Tr);

                // True only for the final hour, which suppresses the bottom line of the grid's
                // last row.
                var isLast = (hour == calendar.VisibleEnd.AddHours(-1));
                // The offset of the last slot is CellDuration * (60 / CellDuration - 1), so it is
                // 30 minutes for a 30-minute duration and 45 minutes for a 15-minute one.
                designAddHalfHourCells(output, hour + new TimeSpan(0, CellDuration * ((60 / CellDuration) - 1), 0), false, isLast);
                output.RenderEndTag(); // tr
            }
        }

        /// <summary>
        /// Writes one header cell for column c at header level level. It runs the calendar's header
        /// hook first so the handler can change the text, background and tooltip.
        /// </summary>
        private void designRenderDayHeaderTd(Column c, HtmlTextWriter output, int level, bool lastOne)
        {
            int columns;
            // In resource view the width is shared among the columns of this level; otherwise it
            // is shared among all loaded days.
            if (ViewType == DayPilot.Web.Ui.Enums.Calendar.ViewTypeEnum.Resources)
                columns = Columns.GetColumnCount(level);
            else
                columns = days.Count;

            // Integer division before the conversion to double, so 3 columns give 33 and 7 give
            // 14.
            double width = 100 / columns;

            // The args start with the column's name as InnerHTML and HourNameBackColor as
            // background, so these stay in effect when the handler changes nothing.
            var args = new BeforeHeaderRenderEventArgs {Value = c.Value, Name = c.Name, Date = c.Date, InnerHTML = c.Name, BackgroundColor = ColorTranslator.ToHtml(HourNameBackColor), ToolTip = c.ToolTip};
            calendar.OnBeforeHeaderRender(args);


            output.AddAttribute("width", width.ToString(new CultureInfo("en-us")) + "%");
            // The cell spans as many grid columns as getChildrenCount returns for the deepest
            // level, so upper-level headers stretch over their children.
            output.AddAttribute("colspan", c.getChildrenCount(HeaderLevels).ToString());
            // dpVal, dpName and dpDate carry the column data, and the onclick calls headerClick on
            // the client object named by ClientObjectName.
            output.AddAttribute("dpVal", c.Value);
            
            output.AddAttribute("dpName", c.Name);
            output.AddAttribute("dpDate", JsDate.FormatDateTime(c.Date));
            output.AddAttribute("onclick", ClientObjectName + ".headerClick(this);");

            if (!String.IsNullOrEmpty(args.ToolTip))
                output.AddAttribute("title", args.ToolTip);

            output.RenderBeginTag(HtmlTextWriterTag.Td);
            output.AddAttribute("unselectable", "on");
            output.AddStyleAttribute("-moz-user-select", "none");
            output.AddStyleAttribute("display", "block");
            output.AddStyleAttribute("text-align", "center");
            output.AddStyleAttribute("background-color", args.BackgroundColor);
            output.AddStyleAttribute("cursor", "default");
            // The last header cell's right border matches its background, as in the grid.
            if (lastOne)
                output.AddStyleAttribute("border-right", "1px solid " + args.BackgroundColor);
            else
                output.AddStyleAttribute("border-right", "1px solid " + ColorTranslator.ToHtml(BorderColor));
            output.AddStyleAttribute("height", HeaderHeight + "px");
            output.AddStyleAttribute("overflow", "hidden");
            output.RenderBeginTag(HtmlTextWriterTag.Div);

            output.AddStyleAttribute("padding", "2px");
            output.AddStyleAttribute("font-family", HeaderFontFamily);
            output.AddStyleAttribute("font-size", HeaderFontSize);
            output.AddStyleAttribute("color", ColorTranslator.ToHtml(HeaderFontColor));
            output.AddAttribute("unselectable", "on");
            output.RenderBeginTag(HtmlTextWriterTag.Div);
            // InnerHTML is written as-is, so it is treated as markup and not as plain text.
            output.Write(args.InnerHTML);
            output.RenderEndTag();

            output.RenderEndTag();

            output.RenderEndTag();
        }

        /// <summary>
        /// Writes one header row for the given 1-based level.
        /// </summary>
        private void designRenderDayHeaderTr(HtmlTextWriter output, int level)
        {
            output.RenderBeginTag(HtmlTextWriterTag.Tr);

            IList<Column> columns;
            // Resource headers come from the column tree for this level. Day views get one column
            // per loaded day, built from that day's name, value, date and tooltip.
            if (ViewType == DayPilot.Web.Ui.Enums.Calendar.ViewTypeEnum.Resources)
                columns = Columns.GetColumns(level, false);
            else
            {
                columns = new List<Column>();

                foreach (var d in days)
                {
                    var c = new Column(d.Name, d.Value) {Date = d.Start, ToolTip = d.ToolTip};
                    columns.Add(c);
                }
            }

            foreach (var c in columns)
            {
                
                // The last column is recognised by its position in the list.
                var lastOne = columns.IndexOf(c) == columns.Count - 1;
                designRenderDayHeaderTd(c, output, level, lastOne);
            }

            output.RenderEndTag();
        }

        /// <summary>
        /// Entry point called by the designer. The order matters: the calendar field must be set
        /// before loadDays and rendering read it, and days must be loaded before the render methods
        /// use it.
        /// </summary>
        public override string GetDesignTimeHtml()
        {
            // Component is the control instance being designed; the cast throws if it is not a
            // DayPilotCalendar.
            calendar = (DayPilotCalendar)Component;

            loadDays();

            using (StringWriter output = new StringWriter())
            {
                using (var htmlOutput = new HtmlTextWriter(output))
                {
                    renderFixed(htmlOutput);
                }
                // Returns everything the HtmlTextWriter wrote into the StringWriter.
                return output.GetStringBuilder().ToString();
            }
        }

        /// <summary>
        /// Pixel height of the scrollable body for the current HeightSpec.
        /// </summary>
        internal int getScrollableHeight()
        {
            // One hour is CellHeight * 60 / CellDuration pixels; with CellHeight 20 and
            // CellDuration 30 that is 40. Full then gives 24 * 40 = 960, and business hours 9 to
            // 18 give 9 * 40 = 360. Fixed uses Height unchanged.
            switch (HeightSpec)
            {
                case DayPilot.Web.Ui.Enums.HeightSpecEnum.Fixed:
                    return Height;
                case DayPilot.Web.Ui.Enums.HeightSpecEnum.Full:
                    return 24 * (CellHeight * 60 / CellDuration);
                case HeightSpecEnum.BusinessHours:
                case HeightSpecEnum.BusinessHoursNoScroll:
                    return (BusinessEndsHour - BusinessBeginsHour) * (CellHeight * 60 / CellDuration);
                default:
                    // Any other HeightSpec value throws.
                    throw new ArgumentOutOfRangeException();

            }
        }

        /// <summary>
        /// Rebuilds days from the view type. Day-style views get one column per date, and resource
        /// view gets one column per resource column.
        /// </summary>
        private void loadDays()
        {
            days = new List<Day>();

            if (ViewType == DayPilot.Web.Ui.Enums.Calendar.ViewTypeEnum.Days || ViewType == DayPilot.Web.Ui.Enums.Calendar.ViewTypeEnum.Day || ViewType == DayPilot.Web.Ui.Enums.Calendar.ViewTypeEnum.Week || ViewType == DayPilot.Web.Ui.Enums.Calendar.ViewTypeEnum.WorkWeek)
            {
                // TotalDays is truncated, and one is added so that both ends are included.
                // StartDate Monday and EndDate Sunday give 6 + 1 = 7 columns; equal dates give 1.
                var span = EndDate.Subtract(StartDate);

                int count = (int) span.TotalDays + 1;

                for (int i = 0; i < count; i++)
                {
                    var start = StartDate.AddDays(i);
                    var end = start.AddDays(1);
                    // The formatted start date serves as both the name and the tooltip, and the
                    // value is null.
                    var day = new Day(start, end, start.ToString(HeaderDateFormat), null, CellDuration, start.ToString(HeaderDateFormat), calendar.SortFields.Directions);
                    days.Add(day);
                }
            }
            else if (ViewType == DayPilot.Web.Ui.Enums.Calendar.ViewTypeEnum.Resources)
            {
                // When Columns is null, the list stays empty.
                if (Columns != null)
                {
                    // One Day per column returned for the deepest level (HeaderLevels) with the
                    // true flag.
                    foreach (Column c in Columns.GetColumns(HeaderLevels, true))
                    {
                        // Columns without a date, where Date is DateTime.MinValue, fall back to
                        // StartDate. Each resource column spans one day from its date.
                        DateTime date = StartDate;
                        if (c.Date != DateTime.MinValue)
                            date = c.Date;

                        var day = new Day(date, date.AddDays(1), c.Name, c.Value, CellDuration, c.ToolTip, calendar.SortFields.Directions);
                        days.Add(day);
                    }
                }
            }
            else
            {
                // Only the days, day, week, work week and resources views can be previewed.
                throw new ArgumentException("Unexpected ViewType.");
            }
        }

        /// <summary>
        /// Removes BorderStyle, BorderWidth, CssClass, Font, ForeColor and ToolTip from the
        /// properties the designer shows, after the base class has filtered them.
        /// </summary>
        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);
            properties.Remove("BorderStyle");
            properties.Remove("BorderWidth");
            properties.Remove("CssClass");
            properties.Remove("Font");
            properties.Remove("ForeColor");
            properties.Remove("ToolTip");
        }

        /// <summary>
        /// Writes the day header table with id ClientID_header: one row per header level, then the
        /// all-day row when ShowAllDayEvents is set.
        /// </summary>
        private void renderDayHeaderTable(HtmlTextWriter output)
        {
            output.AddAttribute("cellpadding", "0");
            output.AddAttribute("cellspacing", "0");
            output.AddAttribute("border", "0");
            output.AddAttribute("width", "100%");
            output.AddAttribute("id", ClientID + "_header");
            output.AddStyleAttribute("border-left", "1px solid " + ColorTranslator.ToHtml(BorderColor));
            // The right border is drawn only when the body scrolls, the same condition that adds
            // the right filler cell in renderHeader.
            if (HeightSpec != HeightSpecEnum.Full && HeightSpec != HeightSpecEnum.BusinessHoursNoScroll)
                output.AddStyleAttribute("border-right", "1px solid " + ColorTranslator.ToHtml(BorderColor));
            output.RenderBeginTag(HtmlTextWriterTag.Table);

            if (DesignMode)
            {
                // Levels are passed as 1 to HeaderLevels.
                for (int i = 0; i < HeaderLevels; i++)
                {
                    designRenderDayHeaderTr(output, i + 1);
                }

                if (ShowAllDayEvents)
                {
                    designRenderAllDayEventsHeaderTr(output);
                }
            }

            output.RenderEndTag();
        }

        /// <summary>
        /// Writes the main cell table with id ClientID_main. It needs days loaded, and the null
        /// check turns a missing loadDays call into an explicit exception.
        /// </summary>
        private void renderEventsAndCells(HtmlTextWriter output)
        {
            if (days == null) throw new NullReferenceException("Variable 'days' is null. This should never happen.");

            output.AddAttribute("id", ClientID + "_main");
            output.AddAttribute("cellpadding", "0");
            output.AddAttribute("cellspacing", "0");
            output.AddAttribute("border", "0");
            output.AddAttribute("width", "100%");
            output.AddStyleAttribute("border-left", "1px solid " + ColorTranslator.ToHtml(BorderColor));
            output.RenderBeginTag(HtmlTextWriterTag.Table);
            // A 1px empty row with id ClientID_events sits above the grid. renderHourTable writes
            // a matching 1px first row, so both tables start their hour rows at the same offset.
            output.AddStyleAttribute("height", "1px");
            output.AddStyleAttribute("background-color", "white");
            output.AddAttribute("id", ClientID + "_events");
            output.RenderBeginTag(HtmlTextWriterTag.Tr);
            output.RenderEndTag();

            if (DesignMode)
            {
                designRenderCells(output);
            }

            output.RenderEndTag();
        }

        private void renderFixed(HtmlTextWriter output)
        {
            // An unset Width makes the preview fill its container.
            var width = calendar.Width == Unit.Empty ? "100%" : calendar.Width.ToString();

            // The outer div uses the control's client ID, and the inner element IDs are built from
            // it with suffixes.
            output.AddAttribute("id", calendar.ClientID);
            output.AddStyleAttribute("width", width);
            output.AddStyleAttribute("position", "relative");

            output.AddStyleAttribute("line-height", "1");

            if (calendar.IsRtl())
            {
                output.AddStyleAttribute("direction", "rtl");
            }

            output.RenderBeginTag(HtmlTextWriterTag.Div);

            // When the minor revision of the executing assembly's version is odd, an absolutely
            // positioned orange label is drawn over the top-left corner. Even revisions skip it.
            if (Assembly.GetExecutingAssembly().GetName().Version.MinorRevision % 2 != 0)
            {
                output.AddAttribute("unselectable", "on");
                output.AddStyleAttribute("-moz-user-select", "none");
                output.AddStyleAttribute("z-index", "100");
                output.AddStyleAttribute("position", "absolute");
                output.AddStyleAttribute("top", "1px");
                output.AddStyleAttribute("left", "1px");
                output.AddStyleAttribute("background-color", "Orange");
                output.AddStyleAttribute("color", "#ffffff");
                output.AddStyleAttribute("padding", "2px");
                output.AddStyleAttribute("font-size", "10px");
                output.AddStyleAttribute("font-family", calendar.EventFontFamily);
                output.AddStyleAttribute("padding", "4px");
                output.AddAttribute("href", "http://www.vendor.example/buy.html");
                output.RenderBeginTag(HtmlTextWriterTag.A);
                output.Write("DEMO");
                output.RenderEndTag();
            }

            // Header wrapper with left and right borders; it stays empty when ShowHeader is off.
            output.AddStyleAttribute("border-left", "1px solid " + ColorTranslator.ToHtml(calendar.BorderColor));
            output.AddStyleAttribute("border-right", "1px solid " + ColorTranslator.ToHtml(calendar.BorderColor));
            output.RenderBeginTag(HtmlTextWriterTag.Div);

            if (calendar.ShowHeader)
                renderHeader(output);

            output.RenderEndTag();

            // The body is always rendered, with or without the hour column depending on ShowHours.
            renderScrollable(output, calendar.ShowHours);

            output.RenderEndTag();
        }

        /// <summary>
        /// Writes the header as a single table row: the corner cell, the day header cell and, for
        /// scrolling bodies, a right filler cell.
        /// </summary>
        private void renderHeader(HtmlTextWriter output)
        {
            output.AddAttribute("cellpadding", "0");
            output.AddAttribute("cellspacing", "0");
            output.AddAttribute("border", "0");
            output.AddAttribute("width", "100%");    
            output.RenderBeginTag(HtmlTextWriterTag.Table);

            output.RenderBeginTag(HtmlTextWriterTag.Tr);


            output.RenderBeginTag(HtmlTextWriterTag.Td);
            // With hours shown, the corner takes the hour column's width and the header's full
            // height, and its content comes from the header hook.
            if (calendar.ShowHours)
            {
                output.AddStyleAttribute("background-color", ColorTranslator.ToHtml(calendar.HourNameBackColor));
                output.AddStyleAttribute("width", HourWidth + "px");
                output.AddStyleAttribute("height", TotalHeaderHeight + "px");
                output.AddStyleAttribute("border-top", "1px solid " + ColorTranslator.ToHtml(calendar.BorderColor));
                output.AddStyleAttribute("-moz-user-select", "none");
                output.AddAttribute("unselectable", "on");
                output.AddAttribute("id", calendar.ClientID + "_corner");

                output.RenderBeginTag(HtmlTextWriterTag.Div);


                // IsCorner tells the handler this call is for the corner, and whatever it puts in
                // InnerHTML is written into the corner div.
                var args = new BeforeHeaderRenderEventArgs();
                args.IsCorner = true;
                calendar.OnBeforeHeaderRender(args);


                output.Write(args.InnerHTML);
                output.RenderEndTag(); // div center

            }
            else
            {
                // Without hours the corner collapses to a 1px-wide strip that still keeps the
                // header height.
                output.AddStyleAttribute("background-color", ColorTranslator.ToHtml(calendar.HourNameBackColor));
                output.AddStyleAttribute("width", "1px");
                output.AddStyleAttribute("height", TotalHeaderHeight + "px");
                output.AddStyleAttribute("border-top", "1px solid " + ColorTranslator.ToHtml(calendar.BorderColor));
                output.AddAttribute("unselectable", "on");
                output.AddStyleAttribute("-moz-user-select", "none");
                output.RenderBeginTag(HtmlTextWriterTag.Div);
                output.RenderEndTag();
            }
            output.RenderEndTag();

            output.AddAttribute("width", "100%");
            output.AddStyleAttribute("background-color", ColorTranslator.ToHtml(calendar.HourNameBackColor));
            output.AddAttribute("valign", "top");
            output.RenderBeginTag(HtmlTextWriterTag.Td);
            // A 1px line in BorderColor across the top of the day headers; the HTML comment keeps
            // the div from being empty.
            output.AddStyleAttribute("position", "relative");
            output.AddStyleAttribute("height", "1px");
            output.AddStyleAttribute("line-height", "1px");
            output.AddStyleAttribute("display", "block");
            output.AddStyleAttribute("font-size", "1px");
            output.AddStyleAttribute("background-color", ColorTranslator.ToHtml(calendar.BorderColor));
            output.RenderBeginTag(HtmlTextWriterTag.Div);
            output.Write("<!-- -->");
            output.RenderEndTag(); // header border line

            // The day header table is skipped if days was never loaded.
            if (days != null)
                renderDayHeaderTable(output);

            output.RenderEndTag();
            // The filler cell appears only when the body scrolls, that is, for any HeightSpec
            // other than Full or BusinessHoursNoScroll.
            if (HeightSpec != HeightSpecEnum.Full && HeightSpec != HeightSpecEnum.BusinessHoursNoScroll)
            {
                output.RenderBeginTag(HtmlTextWriterTag.Td);
                // These attributes are added after the td has opened, so the id ClientID_right and
                // the styles go onto the inner div.
                output.AddAttribute("id", ClientID + "_right");
                output.AddStyleAttribute("background-color", ColorTranslator.ToHtml(HourNameBackColor));
                output.AddStyleAttribute("width", "16px");
                output.AddStyleAttribute("height", TotalHeaderHeight + "px");
                output.AddStyleAttribute("border-top", "1px solid " + ColorTranslator.ToHtml(BorderColor));
                output.AddStyleAttribute("-moz-user-select", "none");
                output.AddAttribute("unselectable", "on");
                output.RenderBeginTag(HtmlTextWriterTag.Div);


                output.RenderEndTag(); // div center

                output.RenderEndTag(); // td
            }

            output.RenderEndTag(); // tr
            output.RenderEndTag(); // table
        }

        /// <summary>
        /// Writes the hour-label column: a 1px spacer row, then one row per visible hour.
        /// </summary>
        private void renderHourTable(HtmlTextWriter output)
        {
            output.AddAttribute("cellpadding", "0");
            output.AddAttribute("cellspacing", "0");
            output.AddAttribute("border", "0");
            // Set as an HTML width attribute in pixels, matching the corner cell above it.
            output.AddAttribute("width", HourWidth.ToString());
            output.RenderBeginTag(HtmlTextWriterTag.Table);

            output.AddStyleAttribute("height", "1px");
            output.AddStyleAttribute("background-color", "white");
            output.RenderBeginTag(HtmlTextWriterTag.Tr);
            output.RenderBeginTag(HtmlTextWriterTag.Td);
            output.RenderEndTag();
            output.RenderEndTag();

            for (var hour = calendar.VisibleStart; hour < calendar.VisibleEnd; hour = hour.AddHours(1))
            {
                renderHourTr(output, hour);
            }

            output.RenderEndTag();
        }

        private void renderHourTr(HtmlTextWriter output, DateTime hour)
        {
            // Each hour row is as tall as all its grid rows together, CellHeight * 60 /
            // CellDuration; 20px cells with a 30-minute duration give 40px.
            output.AddStyleAttribute("height", (CellHeight * 60 / CellDuration) + "px");
            output.RenderBeginTag(HtmlTextWriterTag.Tr);
            output.AddAttribute("valign", "bottom");
            output.AddStyleAttribute("-moz-user-select", "none");
            output.AddAttribute("unselectable", "on");

            output.AddStyleAttribute("background-color", ColorTranslator.ToHtml(calendar.HourNameBackColor));
            output.AddStyleAttribute("cursor", "default");

            output.RenderBeginTag(HtmlTextWriterTag.Td);
            output.AddStyleAttribute("display", "block");
            output.AddStyleAttribute("border-bottom", "1px solid " + ColorTranslator.ToHtml(HourNameBorderColor));
            // The inner div is 1px shorter than the row to make room for its 1px bottom border, so
            // 40 becomes 39.
            output.AddStyleAttribute("height", (CellHeight * 60 / CellDuration - 1) + "px");
            output.AddStyleAttribute("text-align", "right");

            output.AddAttribute("unselectable", "on");
            output.RenderBeginTag(HtmlTextWriterTag.Div);

            output.AddStyleAttribute("padding", "2px");
            output.AddStyleAttribute("font-family", HourFontFamily);
            output.AddStyleAttribute("font-size", HourFontSize);
            output.AddStyleAttribute("color", ColorTranslator.ToHtml(HourFontColor));
            output.AddAttribute("unselectable", "on");

            output.RenderBeginTag(HtmlTextWriterTag.Div);

            int printHour = hour.Hour;
            
            // True for hours 0 to 11.
            bool am = (hour.Hour / 12 == 0);

            // In 12-hour format 13 shows as 1 and 0 shows as 12, so midnight reads 12 AM and 13:00
            // reads 1 PM.
            if (Hour.DetectTimeFormat(TimeFormat) == TimeFormat.Clock12Hours)
            {
                printHour = hour.Hour % 12;
                if (printHour == 0)
					printHour = 12;
            }

            output.Write(printHour);
            output.Write("<span style='font-size:10px; vertical-align: super; ' unselectable='on'>&nbsp;");

            // The small superscript suffix is "00" in 24-hour format and AM or PM otherwise.
            if (Hour.DetectTimeFormat(TimeFormat) == TimeFormat.Clock24Hours)
            {
                output.Write("00");
            }
            else if (am)
            {
                output.Write("AM");
            }
            else
            {
                output.Write("PM");
            }

            output.Write("</span>");

            output.RenderEndTag();

            output.RenderEndTag();

            output.RenderEndTag();

            output.RenderEndTag();
        }

        /// <summary>
        /// Writes the body container with id ClientID_scroll, sized by getScrollableHeight. It
        /// holds the optional hour table next to the cell grid.
        /// </summary>
        private void renderScrollable(HtmlTextWriter output, bool showHours)
        {
            output.AddAttribute("id", ClientID + "_scroll");
            output.AddStyleAttribute("height", getScrollableHeight() + "px");
            // Full and BusinessHoursNoScroll clip the body instead of adding scrollbars; every
            // other HeightSpec scrolls.
            if (HeightSpec != HeightSpecEnum.Full && HeightSpec != HeightSpecEnum.BusinessHoursNoScroll)
                output.AddStyleAttribute("overflow", "auto");
            else
                output.AddStyleAttribute("overflow", "hidden");
            output.AddStyleAttribute("position", "relative");
            output.AddStyleAttribute("border", "1px solid " + ColorTranslator.ToHtml(BorderColor));
            output.AddStyleAttribute("background-color", ColorTranslator.ToHtml(HourNameBackColor));

            output.RenderBeginTag(HtmlTextWriterTag.Div);

            output.AddAttribute("cellpadding", "0");
            output.AddAttribute("cellspacing", "0");
            output.AddAttribute("border", "0");
            output.RenderBeginTag(HtmlTextWriterTag.Table);


            output.RenderBeginTag(HtmlTextWriterTag.Tr);

            if (showHours)
            {
                output.AddAttribute("valign", "top");
                output.RenderBeginTag(HtmlTextWriterTag.Td);
                renderHourTable(output);
                output.RenderEndTag(); // td
            }

            // The grid cell takes the remaining width beside the hour column.
            output.AddAttribute("width", "100%");
            output.AddAttribute("valign", "top");
            output.RenderBeginTag(HtmlTextWriterTag.Td);
            renderEventsAndCells(output);
            output.RenderEndTag();

            output.RenderEndTag();

            output.RenderEndTag();


            output.RenderEndTag(); // scrollable


        }
    }
}
