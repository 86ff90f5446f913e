/*
 * Renders a calendar control's current view into a Bitmap. Export first calls LoadEventsToDays,
 * which builds one Day per column and sets the shared state that the layout helpers read: _days,
 * row, _maxEvents, MinStart and MaxEnd. Export then paints the header cells, the all-day strip and
 * the corner. Cells, hour labels and timed events are drawn on a separate scroll-area bitmap,
 * which is copied in below the header starting at ScrollPosition. In day and week views, all-day
 * events are packed into non-overlapping lines by the nested Row and Line classes; in resource
 * view they are stacked per column instead. When HideFreeCells is set, VisibleStart and Duration
 * use MinStart and MaxEnd to trim the hour range, so CalculateMinMax must run before either is
 * read.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Drawing;
using System.Drawing.Text;

using DayPilot.Utils;
using DayPilot.Web.Ui;
using DayPilot.Web.Ui.Data;
using DayPilot.Web.Ui.Enums;
using DayPilot.Web.Ui.Enums.Calendar;
using DayPilot.Web.Ui.Events;
using DayPilot.Web.Ui.Events.Calendar;

namespace DayPilot.Web.Ui.Export
{
    /// <summary>
    /// Keeps layout state for one export of the wrapped control; the fields are filled by
    /// LoadEventsToDays and are meaningless before Export starts it.
    /// </summary>
    class CalendarExport
    {
        private readonly DayPilotCalendar _calendar;
        /// <summary>
        /// Pixel offset into the scroll-area bitmap where copying begins; written only through
        /// ScrollPosition, which rejects negative values.
        /// </summary>
        private int _scrollPosition;
        /// <summary>
        /// Number of all-day lines to reserve. In resource view it is the largest all-day event
        /// count of any column; otherwise it is the line count of row. AllDayHeaderHeight reads it.
        /// </summary>
        private int _maxEvents;
        /// <summary>
        /// One entry per rendered column: a date in day and week views, or a leaf header column in
        /// resource view. Index positions match the DayIndex values stored in the event hashtables.
        /// </summary>
        private List<Day> _days;
        /// <summary>
        /// Earliest event start over all days, in pixels from that day's Start; it stays
        /// Int32.MaxValue when there are no days.
        /// </summary>
        internal int MinStart;
        /// <summary>
        /// Latest event end over all days, in pixels from that day's Start; it stays 0 when there
        /// are no days.
        /// </summary>
        internal int MaxEnd;
        /// <summary>
        /// All-day layout for non-resource views, built by PrepareEventsRows; it is never assigned
        /// in resource view, where Export does not read it.
        /// </summary>
        private Row row;

        internal CalendarExport(DayPilotCalendar calendar)
        {
            // Fails at construction so every later call can dereference _calendar without checks.
            if (calendar == null) throw new NullReferenceException("The 'calendar' parameter must not be null.");

            _calendar = calendar;
        }

        /// <summary>
        /// Converts each day's MinStart and MaxEnd to pixels relative to that day's own Start, so
        /// days with different dates compare on one scale. Example: with CellHeight 20 and
        /// CellDuration 30 there are 40 px per hour, and an event at 09:30 in a day starting 08:00
        /// gives 60 px.
        /// </summary>
        void CalculateMinMax()
        {
            MinStart = Int32.MaxValue;
            MaxEnd = 0;
            foreach (Day day in _days)
            {
                int start = TimeToPixels(day.MinStart, day.Start);
                int end = TimeToPixels(day.MaxEnd, day.Start);
                if (start < MinStart)
                    MinStart = start;
                if (end > MaxEnd)
                    MaxEnd = end;
            }
        }

        /// <summary>
        /// Paints one column's background box in the all-day strip, placed just below the header
        /// rows. Day view counts one header row; other views count HeaderLevels. The x offset is
        /// column times the width of column 0, which ignores the remainder pixels that only the
        /// last column carries. Example: a width of 1000, HourWidth 60 and 7 days give 134 px per
        /// column, so column 3 starts at x 462.
        /// </summary>
        private void DrawAllDayHeaderRect(Graphics g, int column)
        {
            int height = AllDayHeaderHeight + 1;
            int width = GetColumnWidth(column);

            int count = _calendar.ViewType == ViewTypeEnum.Day ? 1 : _calendar.HeaderLevels;
            int firstWidth = GetColumnWidth(0);
            int hourWidth = _calendar.HourWidth;

            int y = 0;

            int xpx = column*firstWidth + hourWidth;
            int ypx = y + count * (_calendar.HeaderHeight + 1);

            Rectangle rHeader = new Rectangle(xpx, ypx, width, height);

            Color bgcolor = _calendar.HourNameBackColor;
            if (bgcolor == Color.Empty)
                bgcolor = Color.White;

            g.FillRectangle(new SolidBrush(bgcolor), rHeader);

            g.DrawRectangle(new Pen(_calendar.BorderColor, 1), rHeader);   
        }

        /// <summary>
        /// Paints one time cell on the scroll-area bitmap, so y is row times CellHeight with no
        /// header offset. The cell's start time goes to OnBeforeCellRender, and its BackgroundColor
        /// result is used. An empty color string parses to Color.Empty, which falls back to white.
        /// </summary>
        private void DrawCell(Graphics g, int column, int row, bool hourEndsHere)
        {
            int firstWidth = GetColumnWidth(0);

            int width = GetColumnWidth(column) - 1;
            // Starting one pixel in, and narrowing the cell by one, leaves the right border of the
            // previous column visible.
            int x = column * firstWidth + _calendar.HourWidth + 1;
            int y = row * _calendar.CellHeight;

            var day = _days[column];
            DateTime cellStart = day.Start.AddMinutes(row * _calendar.CellDuration);
            var args = _calendar.OnBeforeCellRender(cellStart, day.Value);

            Color bgcolor = ColorTranslator.FromHtml(args.BackgroundColor);

            if (bgcolor == Color.Empty)
                bgcolor = Color.White;

            Brush brush = new SolidBrush(bgcolor);
            // The fill stops one pixel short of the bottom so the hour or half-hour separator
            // below is not overpainted.
            g.FillRectangle(brush, x, y, width, _calendar.CellHeight - 1);
            brush.Dispose();

            Pen pen;

            // The caller sets hourEndsHere when the next row starts a new hour. Example: with
            // CellDuration 30, rows 1, 3 and 5 end an hour and get HourBorderColor; the others get
            // HourHalfBorderColor.
            if (hourEndsHere)
                pen = new Pen(_calendar.HourBorderColor);
            else
                pen = new Pen(_calendar.HourHalfBorderColor);

            g.DrawLine(pen, x, y + _calendar.CellHeight - 1, x + width, y + _calendar.CellHeight - 1);
            pen.Dispose();

            Pen borderPen = new Pen(_calendar.BorderColor, 1);
            // The right border runs the full CellHeight, covering the pixel left unfilled at the
            // bottom.
            g.DrawLine(borderPen, x + width, y, x + width, y + _calendar.CellHeight);
            borderPen.Dispose();
        }

        /// <summary>
        /// Paints the top-left box above the hour column. Its height is TotalHeaderHeight + 1, so
        /// it covers both the header rows and the all-day strip. Export draws it after the all-day
        /// events, so it covers anything that overlaps that area.
        /// </summary>
        void DrawCorner(Graphics g)
        {
            int x = 0;
            int y = 0;
            int height = TotalHeaderHeight + 1;
            int width = _calendar.HourWidth;


            Rectangle rCorner = new Rectangle(x, y, width, height);

            Color bgcolor = _calendar.HourNameBackColor;
            if (bgcolor == Color.Empty)
                bgcolor = Color.White;

            g.FillRectangle(new SolidBrush(bgcolor), rCorner);

            g.DrawRectangle(new Pen(_calendar.BorderColor, 1), rCorner);
        }

        /// <summary>
        /// Draws one timed event from a hashtable built by GetEvents. Left and Width are
        /// percentages of the column width minus ColumnMarginRight, using integer arithmetic that
        /// truncates. Example: a column of 134 with margin 15 leaves 119, so Left 50 gives a 59 px
        /// offset and Width 50 gives a 59 px box.
        /// </summary>
        private void DrawEvent(Graphics g, Hashtable e)
        {
            int day = Convert.ToInt32(e["DayIndex"]);

            int width = GetColumnWidth(day) - _calendar.ColumnMarginRight;
            int evWidth = Convert.ToInt32(e["Width"]);
            int top = Convert.ToInt32(e["Top"]);
            int evLeft = Convert.ToInt32(e["Left"]);
            int left = GetColumnStartPx(day) + _calendar.HourWidth + evLeft*width/100;

            int boxWidth = width*evWidth/100;


            // The box is drawn 2 px above the stored Top and one pixel shorter than the stored
            // Height.
            int boxTop = top - 2;
            int boxHeight = Convert.ToInt32(e["Height"]) - 1;
            Color bgcolor = ColorTranslator.FromHtml(Convert.ToString(e["BackgroundColor"]));
            if (bgcolor == Color.Empty)
                bgcolor = Color.White;

            string inner = Convert.ToString(e["InnerHTML"]);

            int barStart = Convert.ToInt32(e["BarStart"]);
            int barLength = Convert.ToInt32(e["BarLength"]);
            Color barColor = ColorTranslator.FromHtml(Convert.ToString(e["BarColor"]));

            int spaceForBar = _calendar.DurationBarVisible ? _calendar.DurationBarWidth : 0;

            Rectangle rBox = new Rectangle(left, boxTop, boxWidth, boxHeight);
            // The duration bar starts 1 px inside the box. It is offset down by BarStart and is
            // BarLength tall, so it covers only the real event time within the box.
            Rectangle rBar = new Rectangle(left + 1, boxTop + barStart, _calendar.DurationBarWidth, barLength);
            // The text area begins after the bar width when the bar is visible, and right after
            // the left border otherwise.
            Rectangle rText = new Rectangle(left + spaceForBar + 1, boxTop, boxWidth - spaceForBar - 1, boxHeight);

            g.FillRectangle(new SolidBrush(bgcolor), rBox);

            if (_calendar.DurationBarVisible)
            {
                g.FillRectangle(new SolidBrush(barColor), rBar);
                // A vertical separator in the event border color divides the bar from the text.
                g.DrawLine(new Pen(_calendar.EventBorderColor, 1), left + _calendar.DurationBarWidth + 1, boxTop,
                           left + _calendar.DurationBarWidth + 1, boxTop + boxHeight);
            }


            g.DrawRectangle(new Pen(_calendar.EventBorderColor, 1), rBox);

            // InnerHTML is drawn as plain text; DrawString does not interpret markup, so any tags
            // appear literally.
            g.DrawString(
                inner,
                FontSizeParser.Parse(_calendar.EventFontFamily, _calendar.EventFontSize),
                new SolidBrush(_calendar.EventFontColor), rText);
        }

        private void DrawEventAllDayCell(Graphics g, Hashtable e, int column, int line)
        {
            int width = GetColumnWidth(column);
          
            int count = _calendar.ViewType == ViewTypeEnum.Day ? 1 : _calendar.HeaderLevels;

            int left = GetColumnStartPx(column) + _calendar.HourWidth + 2;
            int evWidth = width - 4;
            int top = 1 + count * (_calendar.HeaderHeight + 1) + 2 + line * (_calendar.AllDayEventHeight + 2);
            
            int evHeight = _calendar.AllDayEventHeight - 1;

            Color bgcolor = ColorTranslator.FromHtml(Convert.ToString(e["BackgroundColor"]));
            if (bgcolor == Color.Empty)
                bgcolor = Color.White;

            string inner = Convert.ToString(e["InnerHTML"]);

            string leftInner = Convert.ToString(e["LeftInnerHTML"]);
            string rightInner = Convert.ToString(e["RightInnerHTML"]);

            Rectangle rBox = new Rectangle(left, top, evWidth, evHeight);
            Rectangle rText = new Rectangle(left, top + 1, evWidth, evHeight - 1);

            g.FillRectangle(new SolidBrush(bgcolor), rBox);

            // The centred text is drawn first. The left and right marker boxes below are filled
            // with the event color, so they cover any text running under them.
            g.DrawString(
                inner,
                FontSizeParser.Parse(_calendar.AllDayEventFontFamily, _calendar.AllDayEventFontSize),
                new SolidBrush(_calendar.AllDayEventFontColor),
                rText,
                                new StringFormat { Alignment = StringAlignment.Center });

            // Markers use a fixed 8-point font of the all-day font family. A missing LeftInnerHTML
            // or RightInnerHTML key converts to an empty string, which measures to a minimal box.
            Size leftSize = Size.Ceiling(g.MeasureString(leftInner, new Font(_calendar.AllDayEventFontFamily, 8)));
            Size rightSize = Size.Ceiling(g.MeasureString(rightInner, new Font(_calendar.AllDayEventFontFamily, 8)));

            Rectangle rLeftShield = new Rectangle(new Point(left + 2, top + 1), leftSize);

            g.FillRectangle(new SolidBrush(bgcolor), rLeftShield);

            g.DrawString(
                leftInner,
                new Font(_calendar.AllDayEventFontFamily, 8),
                new SolidBrush(Color.Gray), rLeftShield);


            // The right marker is right-aligned 2 px inside the event box.
            Rectangle rRightShield = new Rectangle(new Point(left + evWidth - rightSize.Width - 2, top + 1), rightSize);
            g.FillRectangle(new SolidBrush(bgcolor), rRightShield);

            g.DrawString(
                rightInner,
                new Font(_calendar.AllDayEventFontFamily, 8),
                new SolidBrush(Color.Gray), rRightShield);

            // The border is drawn last so the marker fills cannot cover it.
            g.DrawRectangle(new Pen(_calendar.AllDayEventBorderColor, 1), rBox);
        }

        /// <summary>
        /// Draws one all-day event of the day or week layout, spanning e.ColWidth columns from
        /// e.ColStart on line e.Line. Its width is the summed width of the first ColWidth columns,
        /// less 2 px margins on each side. Example: with 134 px columns, ColStart 2 and ColWidth 3,
        /// left = 268 + HourWidth + 2 and the width is 402 - 4 = 398.
        /// </summary>
        private void DrawEventAllDayRow(Graphics g, EventPart e)
        {
            int horizontalMargin = 2;
            ProcessedEvent ev = (ProcessedEvent) e.Ev;

            int count = _calendar.ViewType == ViewTypeEnum.Day ? 1 : _calendar.HeaderLevels;

            int left = GetColumnStartPx(e.ColStart) + _calendar.HourWidth + horizontalMargin;
            int evWidth = GetColumnStartPx(e.ColWidth) - 2*horizontalMargin;
            int top = 1 + count*(_calendar.HeaderHeight + 1) + 2 + e.Line*(_calendar.AllDayEventHeight + 2);
            int evHeight = _calendar.AllDayEventHeight - 1;

            Color bgcolor = ColorTranslator.FromHtml(ev.BackColor);
            if (bgcolor == Color.Empty)
                bgcolor = Color.White;

            string inner = ev.InnerHTML;

            // A tilde marks a side where the event continues beyond the exported date range.
            string leftInner = e.StartsHere ? "" : "~";
            string rightInner = e.EndsHere ? "" : "~";

            Rectangle rBox = new Rectangle(left, top, evWidth, evHeight);
            Rectangle rText = new Rectangle(left, top + 1, evWidth, evHeight - 1);

            g.FillRectangle(new SolidBrush(bgcolor), rBox);

            g.DrawString(
                inner,
                FontSizeParser.Parse(_calendar.AllDayEventFontFamily, _calendar.AllDayEventFontSize),
                new SolidBrush(_calendar.AllDayEventFontColor),
                rText,
                new StringFormat {Alignment = StringAlignment.Center});

            Size leftSize = Size.Ceiling(g.MeasureString(leftInner, new Font(_calendar.AllDayEventFontFamily, 8)));
            Size rightSize = Size.Ceiling(g.MeasureString(rightInner, new Font(_calendar.AllDayEventFontFamily, 8)));

            Rectangle rLeftShield = new Rectangle(new Point(left + 2, top + 1), leftSize);

            g.FillRectangle(new SolidBrush(bgcolor), rLeftShield);

            g.DrawString(
                leftInner,
                new Font(_calendar.AllDayEventFontFamily, 8),
                new SolidBrush(Color.Gray), rLeftShield);


            Rectangle rRightShield = new Rectangle(new Point(left + evWidth - rightSize.Width - 2, top + 1), rightSize);
            g.FillRectangle(new SolidBrush(bgcolor), rRightShield);
            g.DrawString(
                rightInner,
                new Font(_calendar.AllDayEventFontFamily, 8),
                new SolidBrush(Color.Gray), rRightShield);

            g.DrawRectangle(new Pen(_calendar.AllDayEventBorderColor, 1), rBox);
        }

        /// <summary>
        /// Events are drawn in the order GetEvents returns them, so a later event overpaints an
        /// earlier one where they overlap.
        /// </summary>
        void DrawEvents(Graphics g)
        {
            List<Hashtable> events = GetEvents();
            foreach (Hashtable e in events)
            {
                DrawEvent(g, e);
            }

        }

        /// <summary>
        /// Draws one header cell. Outside resource view, a cell covers exactly one column. In
        /// resource view, a cell at a given level spans the leaf columns from GetStartColumn to
        /// GetEndColumn. The x position is HourWidth plus the widths of all earlier leaf columns.
        /// </summary>
        void DrawHeaderRect(Graphics g, int column, int level, BeforeHeaderRenderEventArgs ea)
        {
            int verticalMargin = 2;

            int start = _calendar.ViewType != ViewTypeEnum.Resources ? column : GetStartColumn(column, level);
            int end = _calendar.ViewType != ViewTypeEnum.Resources ? column : GetEndColumn(column, level);

            int hourWidth = _calendar.HourWidth;
            int currentHeight = _calendar.HeaderHeight + 1;
            int currentWidth = 0;
            int borderTopHeight = 1;

            int x = hourWidth;
            for (int c = 0; c < start; c++)
            {
                x += GetColumnWidth(c);
            }
            int y2 = 0;
            if (level > 1)
            {
                // Each level below the first is offset by HeaderHeight + 1. Example: with
                // HeaderHeight 20, level 2 starts at y 21 and level 3 at y 42.
                y2 = borderTopHeight + (level-1) * (_calendar.HeaderHeight + 1) - 1;
            }

            int height = currentHeight;

            for (int i = start; i <= end; i++)
            {
                currentWidth += GetColumnWidth(i);
            }

            Rectangle rHeader = new Rectangle(x, y2, currentWidth, height);
            // Text is inset 2 px from the left and top, and its right edge matches the cell's
            // right edge.
            Rectangle rText = new Rectangle(x + verticalMargin, y2 + verticalMargin, currentWidth - verticalMargin, height - verticalMargin);

            // An empty handler color falls back to HourNameBackColor, and an empty result of
            // either falls back to white.
            Color bgcolor = String.IsNullOrEmpty(ea.BackgroundColor) ? _calendar.HourNameBackColor : ColorTranslator.FromHtml(ea.BackgroundColor);
            if (bgcolor == Color.Empty)
                bgcolor = Color.White;

            g.FillRectangle(new SolidBrush(bgcolor), rHeader);

            g.DrawRectangle(new Pen(_calendar.BorderColor, 1), rHeader);

            g.DrawString(
                ea.InnerHTML,
                FontSizeParser.Parse(_calendar.HeaderFontFamily, _calendar.HeaderFontSize),
                new SolidBrush(_calendar.HeaderFontColor),
                rText,
                new StringFormat {Alignment = StringAlignment.Center});
        }

        /// <summary>
        /// Draws one hour label on the scroll area. row is the position within the visible range;
        /// hourNr is the clock hour. Each slot is CellHeight * 60 / CellDuration tall. Example:
        /// CellHeight 20 and CellDuration 30 give 40 px slots, so row 3 sits at y 120.
        /// </summary>
        private void DrawRowHeader(Graphics g, int row, int hourNr)
        {
            int x = 0;
            int y = row * _calendar.CellHeight * 60 / _calendar.CellDuration;
            int height = _calendar.CellHeight * 60 / _calendar.CellDuration - 1;
            int width = _calendar.HourWidth;


            Color bgcolor = _calendar.HourNameBackColor;
            if (bgcolor == Color.Empty)
                bgcolor = Color.White;

            g.FillRectangle(new SolidBrush(bgcolor), x, y, width, height);

            // The hour rectangle is 13 px narrower than the suffix rectangle. Both strings are
            // right-aligned, so the large hour ends just left of the small suffix.
            Rectangle rHour = new Rectangle(x, y, width - 13, height);
            Rectangle rMinutes = new Rectangle(x, y + 1, width - 1, height - 1);

            int hour = hourNr % 24;
            // The AM flag is taken from the 24-hour value before any 12-hour conversion. Example:
            // hourNr 13 shows "1" with "PM", and hourNr 0 shows "12" with "AM".
            bool am = hour/12 == 0;
            if (Hour.DetectTimeFormat(_calendar.TimeFormat) == TimeFormat.Clock12Hours)
            {
                hour = hourNr % 12;
                if (hour == 0)
                    hour = 12;
            }

            g.DrawString(
                hour.ToString(),
                FontSizeParser.Parse(_calendar.HourFontFamily, _calendar.HourFontSize),
                new SolidBrush(_calendar.HourFontColor), rHour,
                new StringFormat { Alignment = StringAlignment.Far });

            string suffix = null;
            // In 24-hour format the suffix is "00", so the label reads like a full hour next to
            // the number.
            if (Hour.DetectTimeFormat(_calendar.TimeFormat) == TimeFormat.Clock24Hours)
                suffix = "00";
            else if (am)
                suffix = "AM";
            else 
                suffix = "PM";

            g.DrawString(
                suffix,
                new Font(_calendar.HourFontFamily, 7),
                new SolidBrush(_calendar.HourFontColor), rMinutes,
                new StringFormat { Alignment = StringAlignment.Far });

            // A separator in HourNameBorderColor runs along the bottom of each hour slot.
            g.DrawLine(new Pen(_calendar.HourNameBorderColor, 1), x, y + height, x + width, y + height);



        }

        /// <summary>
        /// Visible span of each day. With HideFreeCells, MaxEnd in pixels is turned into minutes
        /// and then rounded up to hours. The result is the later of DayBeginsHour plus those hours
        /// and BusinessEndsHour, minus the visible start hour. Example: MaxEnd 400, CellDuration 30
        /// and CellHeight 20 give 600 minutes, or 10 h. With DayBeginsHour 0, BusinessEndsHour 18
        /// and a start hour of 8, the span is 10 hours.
        /// </summary>
        TimeSpan Duration()
        {
            if (_calendar.HideFreeCells)
            {
                int minutes = MaxEnd*_calendar.CellDuration/_calendar.CellHeight;
                int hours = (int) Math.Ceiling((minutes/60.0));
                int duration = Math.Max(_calendar.DayBeginsHour + hours, _calendar.BusinessEndsHour) - VisibleStart.Hour;
                return TimeSpan.FromHours(duration);
            }

            return _calendar.Duration();
        }

        /// <summary>
        /// Builds the image in layers: header cells, the all-day strip, the corner, the scroll area
        /// copied below the header, and the outer border lines last, so they sit on top. The caller
        /// owns the returned bitmap.
        /// </summary>
        internal Bitmap Export()
        {
            // Must run before any size is computed, because GetWidth-based column widths,
            // GetHeight and TotalHeaderHeight all read _days, row and _maxEvents.
            LoadEventsToDays();

            int headerHeight;

            int width = GetWidth();
            int height = GetHeight();

            int totalHeaderHeight = TotalHeaderHeight;
            int hourWidth = _calendar.HourWidth;

            Bitmap bitmap = new Bitmap(width, height);
            Graphics g = Graphics.FromImage(bitmap);

            // ClearType grid-fit hinting is used for all text on this bitmap.
            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;   // CleartypeGridfit

            if (_calendar.ShowHeader)
            {

                if (_calendar.ViewType != ViewTypeEnum.Resources)
                {

                    for (int d = 0; d < _days.Count; d++)
                    {

                        Day day = _days[d];

                        // The arguments are prefilled with the day name and HourNameBackColor, so
                        // OnBeforeHeaderRender handlers only need to change what they want to
                        // override.
                        var headerArgs = new BeforeHeaderRenderEventArgs
                            {
                                Date = day.Start,
                                IsCorner = false,
                                Name = day.Name,
                                ToolTip = day.Name,
                                InnerHTML = day.Name,
                                BackgroundColor = ColorTranslator.ToHtml(_calendar.HourNameBackColor)
                            };
                        _calendar.OnBeforeHeaderRender(headerArgs);

                        DrawHeaderRect(g, d, 1, headerArgs);
                    }
                }
                else
                {
                    // Resource headers are drawn level by level. The index within a level's column
                    // list is passed to DrawHeaderRect, which maps it to the leaf columns it
                    // spans.
                    for (int y = 0; y < _calendar.HeaderLevels; y++)
                    {
                        int level = y + 1;
                        List<Column> columns = _calendar.Columns.GetColumns(level, false);
                        foreach (Column column in columns)
                        {
                            int i = columns.IndexOf(column);

                            var args = new BeforeHeaderRenderEventArgs()
                                {
                                    Date = column.Date,
                                    IsCorner = false,
                                    Name = column.Name,
                                    ToolTip = column.Name,
                                    InnerHTML = column.Name,
                                    BackgroundColor = ColorTranslator.ToHtml(_calendar.HourNameBackColor)
                                };

                            _calendar.OnBeforeHeaderRender(args);

                            DrawHeaderRect(g, i, level, args);
                        }
                    }
                }
            }

            if (_calendar.ShowAllDayEvents)
            {
                for (int c = 0; c < _days.Count; c++)
                {
                    DrawAllDayHeaderRect(g, c);
                }

                // All-day hashtables are bucketed by their DayIndex column; the resource-view
                // branch below draws from these buckets.
                List<Hashtable>[] events = new List<Hashtable>[_days.Count];
                for (int c = 0; c < _days.Count; c++)
                {
                    events[c] = new List<Hashtable>();
                }

                foreach (Hashtable e in GetEventsAllDay())
                {
                    int dayIndex = Convert.ToInt32(e["DayIndex"]);
                    events[dayIndex].Add(e);
                }

                if (_calendar.ViewType != ViewTypeEnum.Resources)
                {
                    // In day and week views, events come from the line layout built by
                    // PrepareEventsRows, so a multi-day event is drawn once across several
                    // columns.
                    foreach (Line line in row.Lines)
                    {
                        foreach (EventPart evRow in line.Events)
                        {
                            DrawEventAllDayRow(g, evRow);
                        }
                    }
                }
                else
                {

                    for (int c = 0; c < _days.Count; c++)
                    {
                        foreach (Hashtable e in events[c])
                        {
                            // An event's line is its position within its column's list, so events
                            // stack in the order GetEventsAllDay produced them.
                            DrawEventAllDayCell(g, e, c, events[c].IndexOf(e));
                        }
                    }
                }
            }


            DrawCorner(g);

            // headerHeight already includes the all-day strip, because TotalHeaderHeight adds it
            // when all-day events are shown.
            if (_calendar.ShowHeader)
                headerHeight = totalHeaderHeight + 1;
            else
                headerHeight = 0;

            Image scrollArea = GetScrollArea();
            // The source rectangle starts ScrollPosition pixels down the scroll area, so rows
            // above that offset are skipped. DrawImage clips whatever extends past either bitmap.
            Rectangle source = new Rectangle(0, _scrollPosition, width, height);

            // The scroll area is placed one pixel below the header separator line drawn next.
            g.DrawImage(scrollArea, 0, headerHeight + 1, source, GraphicsUnit.Pixel);
            scrollArea.Dispose();


            // there wil be 1px missing (+1 in cell height) but the output is more correct
            g.DrawLine(new Pen(_calendar.BorderColor, 1), 0, headerHeight, width - 1, headerHeight);

            // This vertical line separates the hour-label column from the day columns across the
            // whole height.
            g.DrawLine(new Pen(_calendar.BorderColor, 1), hourWidth, 0, hourWidth, height - 1);

            // border
            g.DrawRectangle(new Pen(_calendar.BorderColor, 1), 0, 0, width - 1, height - 1);
            g.Dispose();




            return bitmap;
        }

        /// <summary>
        /// Counts whole cells in the visible duration; a partial last cell is dropped. Example: 10
        /// hours at CellDuration 30 gives 20 cells.
        /// </summary>
        int GetCellCount()
        {
            return (int)Math.Floor(Duration().TotalMinutes/_calendar.CellDuration);
        }

        // returns the x position of the left edge of the column
        int GetColumnStartPx(int column)
        {
            // The result is measured from the left edge of the first day column, not the bitmap,
            // so callers add HourWidth.
            int result = 0;
            for (int i = 0; i < column; i++)
            {
                result += GetColumnWidth(i);
            }
            return result;
        }

        /// <summary>
        /// Splits the width left of the hour column evenly, using integer division, and gives the
        /// remainder to the last column so the widths sum exactly. Example: 940 px over 7 days
        /// gives six columns of 134 and a last column of 136. With no days the division throws
        /// DivideByZeroException.
        /// </summary>
        int GetColumnWidth(int column)
        {
            int width = (GetWidth() - _calendar.HourWidth)/_days.Count;
            if (column == _days.Count - 1)
                width += (GetWidth() - _calendar.HourWidth)%_days.Count;

            return width;
        }

        int GetEndColumn(int column, int level)
        {
            // The last leaf index covered is the first leaf index plus the count returned by
            // getChildrenCount, minus one.
            int start = GetStartColumn(column, level);
            int span = _calendar.Columns.GetColumns(level, false)[column].getChildrenCount(_calendar.HeaderLevels);
            return start + span - 1;
        }

        /// <summary>
        /// Turns each day's timed event parts into hashtables holding pixel geometry and render
        /// arguments. Each box is clipped to the visible window of its day before positions are
        /// computed. Parts outside the window are skipped.
        /// </summary>
        List<Hashtable> GetEvents()
        {
            List<Hashtable> list = new List<Hashtable>();

            foreach (Day day in _days)
            {
                foreach (DayPilot.Web.Ui.Data.EventPart evpart in day.eventParts)
                {
                    DateTime startOfDay = evpart.Day.Start;
                    DateTime dayDate = startOfDay.Date;
                    // The window starts at the visible start hour, which HideFreeCells may trim,
                    // on the part's own date, and lasts Duration.
                    DateTime dayStart = dayDate.AddHours(VisibleStart.Hour);
                    DateTime dayEnd = dayStart.Add(Duration());

                    DateTime boxStart = evpart.BoxStart < dayStart ? dayStart : evpart.BoxStart;
                    DateTime boxEnd = evpart.BoxEnd > dayEnd ? dayEnd : evpart.BoxEnd;

                    // After clipping, an end earlier than the start means the part lies wholly
                    // outside the window.
                    if (boxEnd - boxStart < TimeSpan.Zero) continue; // event hidden

                    TimeSpan boxOffset = boxStart - dayStart;
                    // Pixel top is floor(hours from window start times pixels per hour, plus 1).
                    // Example: at 40 px/h, a box starting 09:30 in a window starting 08:00 gives
                    // 61.
                    double boxTop = Math.Floor(boxOffset.TotalHours * (_calendar.CellHeight * 60 / _calendar.CellDuration) + 1);

                    TimeSpan boxStretch = boxEnd - dayStart;
                    // Height is the floored pixel position of the box end minus the top. Example:
                    // an end at 11:00 gives 121 - 61 = 60.
                    double unroundedHeight = Math.Floor(boxStretch.TotalHours * (_calendar.CellHeight * 60 / _calendar.CellDuration) + 1) - boxTop;

                    if (unroundedHeight < 0) continue; // event hidden

                    TimeSpan offset = evpart.Start - boxStart;
                    // offsetTop and stretchBottom are the gaps between the box and the real event
                    // times. Example: an event from 09:40 to 10:50 in a 09:30–11:00 box at 40 px/h
                    // gives 6 and 6, so the bar height is 60 - 6 - 6 - 1 = 47.
                    int offsetTop = (int) Math.Floor(offset.TotalHours*(_calendar.CellHeight*60/_calendar.CellDuration));

                    TimeSpan stretch = boxEnd - evpart.End;
                    int stretchBottom = (int)Math.Floor(stretch.TotalHours * (_calendar.CellHeight * 60 / _calendar.CellDuration));

                    int height = (int) Math.Floor(unroundedHeight - offsetTop - stretchBottom - 1);
                    // Very short or fully clipped events still get a one-pixel bar.
                    height = Math.Max(height, 1);  // minimal height is 1px

                    BeforeEventRenderEventArgs eva = _calendar.GetEva(evpart.Event);

                    // The part's start and end are clipped to the window separately from the box,
                    // and are stored only as formatted strings.
                    DateTime partStart = evpart.Start < dayStart ? dayStart : evpart.Start;
                    DateTime partEnd = evpart.End > dayEnd ? dayEnd : evpart.End;


                    Hashtable ht = new Hashtable();
                    ht["Value"] = eva.Value;
                    ht["Tag"] = evpart.Event.Tags;
                    ht["Start"] = JsDate.FormatDateTime(eva.Start);
                    ht["End"] = JsDate.FormatDateTime(eva.End);
                    ht["Text"] = eva.Text;
                    ht["Box"] = evpart.UseBox;
                    ht["PartStart"] = JsDate.FormatDateTime(partStart);
                    ht["PartEnd"] = JsDate.FormatDateTime(partEnd);
                    ht["ToolTip"] = eva.ToolTip;
                    ht["InnerHTML"] = eva.InnerHTML;
                    ht["BackgroundColor"] = eva.BackgroundColor;
                    ht["DayIndex"] = _days.IndexOf(day);
                    ht["Left"] = evpart.EvColumn.StartsAtPct;
                    ht["Top"] = (int) boxTop;
                    ht["Width"] = evpart.EvColumn.WidthPct;
                    // Height holds the full box height; the bar uses the reduced height computed
                    // above.
                    ht["Height"] = (int)unroundedHeight;

                    // minimize the length so it stops where the event visually ends
                    ht["BarStart"] = offsetTop;
                    ht["BarLength"] = height;
                    ht["BarColor"] = eva.DurationBarColor;
                    ht["ClickEnabled"] = eva.EventClickEnabled;
                    ht["RightClickEnabled"] = eva.EventRightClickEnabled;
                    ht["MoveEnabled"] = eva.EventMoveEnabled;
                    ht["ResizeEnabled"] = eva.EventResizeEnabled;
                    ht["DeleteEnabled"] = eva.EventDeleteEnabled;
                    ht["ContextMenu"] = eva.ContextMenuClientName;
                    ht["CssClass"] = String.IsNullOrEmpty(eva.CssClass) ? null : eva.CssClass;
                    ht["BackgroundImage"] = String.IsNullOrEmpty(eva.BackgroundImage) ? null : eva.BackgroundImage;
                    ht["BackgroundRepeat"] = String.IsNullOrEmpty(eva.BackgroundRepeat) ? null : eva.BackgroundRepeat;

                    // A per-event bar image is stored only when it is set and differs from the
                    // control-wide image.
                    if (!String.IsNullOrEmpty(eva.DurationBarImageUrl) && eva.DurationBarImageUrl != _calendar.DurationBarImageUrl)
                        ht["DurationBarImageUrl"] = eva.DurationBarImageUrl;

                    list.Add(ht);

                }
            }
            return list;
        }

        /// <summary>
        /// Builds one hashtable per all-day event part of each day. Move and resize are turned off
        /// on the arguments before they are copied. Left and right marker keys are added only in
        /// the cases below; otherwise they are absent.
        /// </summary>
        private List<Hashtable> GetEventsAllDay()
        {
            List<Hashtable> list = new List<Hashtable>();

            foreach (Day day in _days)
            {
                foreach (DayPilot.Web.Ui.Data.EventPart evpart in day.allDayEvents)
                {
                    BeforeEventRenderEventArgs eva = _calendar.GetEva(evpart.Event);

                    eva.EventMoveEnabled = false;
                    eva.EventResizeEnabled = false;

                    Hashtable ht = new Hashtable();
                    ht["Value"] = eva.Value;
                    ht["Tag"] = evpart.Event.Tags;
                    ht["Start"] = JsDate.FormatDateTime(eva.Start);
                    ht["End"] = JsDate.FormatDateTime(eva.End);
                    ht["Text"] = eva.Text;
                    ht["Box"] = evpart.UseBox;
                    ht["ToolTip"] = eva.ToolTip;
                    ht["InnerHTML"] = eva.InnerHTML;
                    ht["BackgroundColor"] = eva.BackgroundColor;
                    ht["DayIndex"] = _days.IndexOf(day);
                    ht["ClickEnabled"] = eva.EventClickEnabled;
                    ht["RightClickEnabled"] = eva.EventRightClickEnabled;
                    ht["MoveEnabled"] = eva.EventMoveEnabled;
                    ht["ResizeEnabled"] = eva.EventResizeEnabled;
                    ht["DeleteEnabled"] = eva.EventDeleteEnabled;
                    ht["ContextMenu"] = eva.ContextMenuClientName;

                    // The start time is shown when the event's date equals day.Start and it starts
                    // after midnight. A tilde is shown when the event begins before this day.
                    if (evpart.Event.Start.Date == day.Start && evpart.Event.Start.TimeOfDay > TimeSpan.Zero)
                    {
                        ht["LeftInnerHTML"] = String.Format("{0:HH:mm}", evpart.Event.Start);
                    }
                    else if (evpart.Event.Start < day.Start)
                    {
                        ht["LeftInnerHTML"] = "~";
                    }

                    // Likewise, the end time is shown when the end falls after midnight on this
                    // day, and a tilde when the event runs past day.End.
                    if (evpart.Event.End.Date == day.Start && evpart.Event.End.TimeOfDay > TimeSpan.Zero)
                    {
                        ht["RightInnerHTML"] = String.Format("{0:HH:mm}", evpart.Event.End);
                    }
                    else if (evpart.Event.End > day.End)
                    {
                        ht["RightInnerHTML"] = "~";
                    }

                    ht["AllDay"] = true;

                    list.Add(ht);
                }
            }
            return list;
        }        
        
        /// <summary>
        /// The total height is the full scroll-area height, plus the header when shown, plus 2 px
        /// for the top and bottom border lines.
        /// </summary>
        int GetHeight()
        {
            int result = GetScrollHeight();

            if (_calendar.ShowHeader)
                return TotalHeaderHeight + result + 2;

            return result + 2;
        }

        /// <summary>
        /// Builds render arguments with defaults: the all-day back color, the event text as both
        /// InnerHTML and tooltip, and the context menu name when one is set. OnBeforeEventRender
        /// handlers may then change them. The result is copied, together with the event's own
        /// fields, into a ProcessedEvent used by the all-day line layout.
        /// </summary>
        ProcessedEvent GetProcessedEvent(DayPilot.Web.Ui.Data.Event e)
        {
            BeforeEventRenderEventArgs eva = new BeforeEventRenderEventArgs(e, _calendar.TagFields, _calendar.ServerTagFields);
            eva.BackgroundColor = ColorTranslator.ToHtml(_calendar.AllDayEventBackColor);
            eva.InnerHTML = e.Text;
            eva.ToolTip = e.Text;

            if (_calendar.ContextMenu != null)
            {
                eva.ContextMenuClientName = _calendar.ContextMenu.ClientObjectName;
            }


            _calendar.OnBeforeEventRender(eva);

            ProcessedEvent ev = new ProcessedEvent();
            ev.BackColor = eva.BackgroundColor;
            ev.InnerHTML = eva.InnerHTML;
            ev.AllDay = e.AllDay;
            ev.End = e.End;
            ev.ResourceId = e.ResourceId;
            ev.Start = e.Start;
            ev.Sort = e.Sort;
            ev.Tags = e.Tags;
            ev.Text = e.Text;
            ev.Value = e.Value;
            return ev;
        }

        /// <summary>
        /// Draws the scrollable body on its own bitmap: cells first, then hour labels in the hour
        /// column, then events on top. The caller disposes the returned image.
        /// </summary>
        Image GetScrollArea()
        {
            int width = GetWidth();

            Bitmap scrollBitmap = new Bitmap(width, GetScrollHeight());

            Graphics g = Graphics.FromImage(scrollBitmap);
            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;   // CleartypeGridfit
 
            for (int row = 0; row < GetCellCount(); row++)
            {
                for (int column = 0; column < _days.Count; column++)
                    DrawCell(g, column, row, (row + 1)%(60/_calendar.CellDuration) == 0);
            }

            // One label is drawn per whole hour of the duration; a trailing partial hour gets no
            // label.
            int rows = (int) Math.Floor(Duration().TotalHours);
            for (int row = 0; row < rows; row++)
                 DrawRowHeader(g, row, row + VisibleStart.Hour);

            DrawEvents(g);
            g.Dispose();

            return scrollBitmap;
        }

        int GetScrollHeight()
        {
            // Example: 20 cells of height 20 make a 400 px scroll area.
            return GetCellCount()*_calendar.CellHeight;
        }

        /// <summary>
        /// Sums the leaf spans of earlier headers at the same level. Example: if level 1 has groups
        /// spanning 2 and 3 leaves, column 1 starts at leaf 2. An index that is not found yields
        /// the total span minus one.
        /// </summary>
        int GetStartColumn(int column, int level)
        {
            int start = 0;
            List<Column> columns = _calendar.Columns.GetColumns(level, false);
            foreach (Column c in columns)
            {
                if (columns.IndexOf(c) == column)
                    return start;

                start += c.getChildrenCount(_calendar.HeaderLevels);
            }
            return start -1;
        }

        int GetWidth()
        {
            // Only a positive pixel width is honoured; percentage or unset widths export at 1000
            // px.
            if (_calendar.Width.Type == System.Web.UI.WebControls.UnitType.Pixel && _calendar.Width.Value > 0)
                return (int)_calendar.Width.Value;
            return 1000;
        }

        /// <summary>
        /// Rebuilds _days from scratch. The Items list is sorted in place with the data layer's
        /// EventComparer, not the nested comparer of the same name. CalculateMinMax runs last, once
        /// every day has loaded its events.
        /// </summary>
        void LoadEventsToDays()
        {
            _days = new List<Day>();

            _calendar.Items.Sort(new DayPilot.Web.Ui.Data.EventComparer());

            if (_calendar.ViewType == ViewTypeEnum.Resources)
            {
                // With no column definitions in resource view, _days stays empty and no events are
                // loaded.
                if (_calendar.Columns == null)
                    return;

                // Only leaf columns at the deepest header level become days. A column without its
                // own date uses StartDate.
                List<Column> headers = _calendar.Columns.GetColumns(_calendar.HeaderLevels, true);
                foreach (Column c in headers)
                {
                    DateTime date = _calendar.StartDate;
                    if (c.Date != DateTime.MinValue)
                        date = c.Date;

                    DateTime dayStart = date.AddHours(_calendar.VisibleStart.Hour);
                    // Each day uses the control's untrimmed visible start and duration, so
                    // MinStart and MaxEnd are measured against that window.
                    DateTime dayEnd = dayStart.Add(_calendar.Duration());

                    Day day = new Day(dayStart, dayEnd, c.Name, c.Value, _calendar.CellDuration, c.ToolTip, _calendar.SortFields.Directions);
                    day.UseEventBoxes = _calendar.UseEventBoxes;
                    if (_calendar.Items != null) day.Load(_calendar.Items);
                    _days.Add(day);
                }
                foreach (Day d in _days)
                {
                    if (d.allDayEvents.Count > _maxEvents)
                        _maxEvents = d.allDayEvents.Count;
                }
            }
            else
            {
                // Both ends of the range are included. Example: a range of six whole days yields 7
                // columns.
                TimeSpan dayCount = _calendar.EndDate - _calendar.StartDate;
                for (int i = 0; i < (int)dayCount.TotalDays + 1; i++)
                {
                    DateTime date = _calendar.StartDate.AddDays(i);
                    DateTime dayStart = date.AddHours(_calendar.VisibleStart.Hour);
                    DateTime dayEnd = dayStart.Add(_calendar.Duration());

                    Day day = new Day(dayStart, dayEnd, dayStart.ToString(_calendar.HeaderDateFormat), null, _calendar.CellDuration, dayStart.ToString(_calendar.HeaderDateFormat), _calendar.SortFields.Directions);
                    day.UseEventBoxes = _calendar.UseEventBoxes;
                    day.AllDayEnd = _calendar.AllDayEnd;
                    if (_calendar.Items != null) day.Load(_calendar.Items);
                    _days.Add(day);
                }

                // The all-day lines are laid out here, and their count sets the height of the
                // all-day strip.
                PrepareEventsRows();
                _maxEvents = row.Lines.Count;


            }

            CalculateMinMax();
        }

        /// <summary>
        /// Collects all-day events that overlap the range from StartDate to StartDate plus Days,
        /// and whose start is not after their end. Each passes through GetProcessedEvent so handler
        /// changes apply. The events are sorted, then each is placed into the first line where its
        /// column range is free.
        /// </summary>
        private void PrepareEventsRows()
        {
            row = new Row();
            row.Export = this;

            row.Start = _calendar.StartDate;
            row.End = row.Start.AddDays(_calendar.Days);

            foreach (DayPilot.Web.Ui.Data.Event ev in _calendar.Items)
            {
                if (ev.AllDay && ev.Start <= ev.End)
                {
                    ProcessedEvent pev = GetProcessedEvent(ev);
                    if (row.BelongsHere(pev))
                        row.Events.Add(pev);
                }
            }

            // Sorting by start, with longer events first on ties, puts long spans on lower lines
            // before shorter events fill the gaps.
            row.Events.Sort(new EventComparer());

            int rowIndex = 0;
            foreach (DayPilot.Web.Ui.Data.Event ev in row.Events)
            {
                int start = row.GetStartColumn(ev);
                int width = row.GetWidth(ev);

                row.PutIntoLine(ev, start, width, rowIndex);
            }

        }

        int TimeToPixels(DateTime time, DateTime dayStart)
        {
            // Pixels per hour use integer arithmetic first, then hours are multiplied and floored.
            // Example: 20 * 60 / 30 = 40 px/h, so 1.5 h gives 60 px.
            return (int)Math.Floor((time - dayStart).TotalHours * (_calendar.CellHeight * 60 / _calendar.CellDuration));
        }

        /// <summary>
        /// Orders events by earlier start first, then by later end first. A null on either side
        /// compares equal. Example: an event spanning three days sorts before one with the same
        /// start spanning two.
        /// </summary>
        private class EventComparer : IComparer<DayPilot.Web.Ui.Data.Event>
        {
            public int Compare(DayPilot.Web.Ui.Data.Event a, DayPilot.Web.Ui.Data.Event b)
            {
                if (a == null || b == null)
                    return 0;

                long ds = a.Start.Ticks - b.Start.Ticks;
                if (ds == 0)
                {
                    long de = b.End.Ticks - a.End.Ticks;
                    if (de == 0)
                        return 0;
                    if (de <= 0)
                        return -1;
                    return 1;
                }
                if (ds <= 0)
                    return -1;

                return 1;
            }
        }

        /// <summary>
        /// Placement of one all-day event in a Row: its first column, its column count, its line,
        /// and the row it belongs to. StartsHere and EndsHere report whether the event is cut at
        /// the row's edges, which decides the tilde markers.
        /// </summary>
        private class EventPart
        {
            internal DayPilot.Web.Ui.Data.Event Ev;
            internal int ColStart;
            internal int ColWidth;
            internal int Line;
            internal Row ThisRow;

            internal bool EndsHere
            {
                get 
                {
                    return ThisRow.End >= Ev.End;
                }
            }
            internal bool StartsHere 
            { 
                get 
                {
                    return ThisRow.Start <= Ev.Start;
                } 
            }
            
        }

        /// <summary>
        /// One horizontal track of all-day events; parts added through PutIntoLine never share a
        /// column within a line.
        /// </summary>
        private class Line
        {
            readonly List<EventPart> events = new List<EventPart>();
            
            internal void AddEvent(DayPilot.Web.Ui.Data.Event ev, int colStart, int colWidth, int row, int index, Row thisRow)
            {
                EventPart p = new EventPart();
                p.Ev = ev;
                p.ColStart = colStart;
                p.ColWidth = colWidth;
                p.ThisRow = thisRow;
                p.Line = index;
                p.ThisRow = thisRow;

                events.Add(p);
            }
            
            /// <summary>
            /// Tests inclusive column ranges for overlap. Example: an existing part in columns 2–3
            /// blocks a new part at column 3, but not one starting at column 4.
            /// </summary>
            internal bool IsFree(int colStart, int colWidth)
            {
                foreach (var ev in events)
                {
                    if (colStart + colWidth - 1 >= ev.ColStart && colStart <= ev.ColStart + ev.ColWidth - 1)
                        return false;
                }
                return true;
            }

            internal List<EventPart> Events
            {
                get { return events; }
            }
        }

        /// <summary>
        /// An event together with the color and text produced by OnBeforeEventRender.
        /// </summary>
        private class ProcessedEvent : DayPilot.Web.Ui.Data.Event
        {
            internal string BackColor;
            internal string InnerHTML;
        }

        private class Row
        {
            // row lines
            internal List<Line> Lines = new List<Line>();
            internal List<DayPilot.Web.Ui.Data.Event> Events = new List<DayPilot.Web.Ui.Data.Event>();
            internal DateTime Start;
            internal DateTime End;
            internal CalendarExport Export;

            /// <summary>
            /// An event belongs when it overlaps the open range. A zero-length event exactly at
            /// Start is also accepted; an event ending exactly at Start is not.
            /// </summary>
            internal bool BelongsHere(DayPilot.Web.Ui.Data.Event ev)
            {
                if (ev.End == ev.Start && ev.Start == Start)
                    return true;
                return (ev.End > Start && ev.Start < End);
            }

            /// <summary>
            /// Counts the date boundaries crossed, ignoring time of day. Example: from 23:00 on one
            /// day to 01:00 the next gives 1. It throws when first is later than second.
            /// </summary>
            static int DaysDiff(DateTime first, DateTime second)
            {
                if (first > second)
                    throw new ArgumentException("first must not be greater than second");
                int days = 0;
                DateTime dt1 = first.Date;
                DateTime dt2 = second.Date;
                while (dt1 < dt2)
                {
                    dt1 = dt1.AddDays(1);
                    days++;
                }
                return days;
            }


            /// <summary>
            /// Like DaysDiff, but an end exactly at midnight does not count that final day.
            /// Example: Monday 00:00 to Wednesday 00:00 gives 1, so GetWidth returns 2 columns.
            /// </summary>
            static int DaysSpan(DateTime first, DateTime second)
            {
                if (first == second)
                    return 0;

                int diff = DaysDiff(first, second);

                if (second == second.Date)
                    diff--;

                return diff;
            }

            internal DateTime GetPartEnd(DayPilot.Web.Ui.Data.Event ev)
            {
                // Clips the event's end to the row's end.
                if (End >= ev.End)
                    return ev.End;
                return End;
            }

            internal DateTime GetPartStart(DayPilot.Web.Ui.Data.Event ev)
            {
                // Clips the event's start to the row's start.
                if (Start <= ev.Start)
                    return ev.Start;
                return Start;
            }

            internal int GetStartColumn(DayPilot.Web.Ui.Data.Event ev)
            {
                // The column index is the number of dates between the row start and the clipped
                // event start.
                return DaysDiff(Start, GetPartStart(ev));
            }
            
            internal int GetWidth(DayPilot.Web.Ui.Data.Event ev)
            {
                return DaysSpan(GetPartStart(ev), GetPartEnd(ev)) + 1;
            }

            /// <summary>
            /// First-fit placement: the event goes into the lowest line with free columns, or into
            /// a new line whose index equals the current line count.
            /// </summary>
            internal void PutIntoLine(DayPilot.Web.Ui.Data.Event ev, int colStart, int colWidth, int row)
            {
                // try to find a place for this event
                for (int i = 0; i < Lines.Count; i++)
                {
                    Line line = Lines[i];
                    if (line.IsFree(colStart, colWidth))
                    {
                        // put it into this line
                        line.AddEvent(ev, colStart, colWidth, row, i, this);
                        return;
                    }
                }

                // create a new line
                Line l = new Line();
                l.AddEvent(ev, colStart, colWidth, row, Lines.Count, this);                

                Lines.Add(l);
            }
        }

        /// <summary>
        /// Reserves at least one line, with a 2 px gap above, between and below the lines. Example:
        /// 3 lines of height 25 give 75 + 8 = 83.
        /// </summary>
        int AllDayHeaderHeight
        {
            get
            {
                int c = Math.Max(_maxEvents, 1);
                return (c*(_calendar.AllDayEventHeight))+(c+1)*2;
            }
        }

        public int ScrollPosition
        {
            get { return _scrollPosition; }
            set
            {
                // A negative offset would read above the top of the scroll-area bitmap, so it is
                // rejected with ArgumentException.
                if (value < 0)
                    throw new ArgumentException("Only 0+ values accepted.");
                _scrollPosition = value;
            }
        }

        int TotalHeaderHeight
        {
            get
            {
                // Header rows plus the 1 px separators between them. Example: 2 levels of 20 give
                // 41, and with an all-day strip of 83 the total is 125.
                int normal = _calendar.HeaderLevels * _calendar.HeaderHeight + _calendar.HeaderLevels - 1;

                if (_calendar.ShowAllDayEvents)
                    return normal + AllDayHeaderHeight + 1;
                return normal;
            }
        }

        /// <summary>
        /// With HideFreeCells, the earliest event pixel is converted to whole hours, rounded down.
        /// The start is the earlier of DayBeginsHour plus those hours and BusinessBeginsHour.
        /// Example: MinStart 60 at 40 px/h is 90 minutes, or 1 h; with DayBeginsHour 0 and
        /// BusinessBeginsHour 9 the start hour is 1. Callers in this class read only its Hour.
        /// </summary>
        DateTime VisibleStart
        {
            get
            {
                if (_calendar.HideFreeCells)
                {
                    int minutes = MinStart * _calendar.CellDuration / _calendar.CellHeight;
                    int hours = (int)Math.Floor(minutes / 60.0);
                    return new DateTime(1900, 1, 1, Math.Min(_calendar.DayBeginsHour + hours, _calendar.BusinessBeginsHour), 0, 0);
                }

                return _calendar.VisibleStart;
            }
        }
    }
}
