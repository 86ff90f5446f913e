/*
 * Renders a month calendar control to a bitmap with System.Drawing, using the control's colors,
 * fonts, sizes and event list. Export first builds one Row per week, then distributes events
 * either into per-day cells (cell stacking) or into per-week rows split into non-overlapping
 * lines, and only then measures the image, because row heights depend on how many lines the events
 * needed. Drawing goes cells, then day headers, then events, then an outer border. Every position
 * is computed on demand from the calendar settings and the prepared _rows, so the layout helpers
 * are valid only after PrepareRows has run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using DayPilot.Utils;
using DayPilot.Web.Ui.Data;
using DayPilot.Web.Ui.Enums;

namespace DayPilot.Web.Ui.Export
{
    internal class MonthExport
    {
        /// <summary>
        /// Source of all settings, cells, headers and events; read many times per draw and never
        /// replaced after construction.
        /// </summary>
        readonly DayPilotMonth _calendar;
        /// <summary>
        /// Filled only in cell stacking mode; indexed [column][row], the reverse of the row-major
        /// cell list returned by the calendar.
        /// </summary>
        List<List<Cell>> _cellEvents;
        /// <summary>
        /// Extra pixels added between stacked event lines; it is counted twice per line, once in
        /// LineHeight and once in the callers.
        /// </summary>
        const int LineSpace = 1;
        /// <summary>
        /// One entry per week row, created by PrepareRows; read by every height and top
        /// calculation.
        /// </summary>
        List<Row> _rows;

        internal MonthExport(DayPilotMonth calendar)
        {
            // Rejects a missing calendar at construction so later draws can read it without
            // checks.
            if (calendar == null) throw new NullReferenceException("The 'calendar' parameter must not be null.");

            _calendar = calendar;
        }

        /// <summary>
        /// Paints one day cell: background, inner border, a header strip CellHeaderHeight tall, and
        /// right-aligned header text; x is the column and y the row index.
        /// </summary>
        void DrawCell(Graphics g, int x, int y, Hashtable cell)
        {
            int cellStart = GetCellStart(x);
            int width = GetCellWidth(x);
            int height = _rows[y].GetHeight();
            int top = GetRowTop(y);

            Color backColor = ColorTranslator.FromHtml((string)cell["BackColor"]);
            Brush backBrush = new SolidBrush(backColor);

            g.FillRectangle(backBrush, cellStart, top, width, height);
            Pen pen = new Pen(_calendar.InnerBorderColor);
            g.DrawRectangle(pen, cellStart, top, width, height);

            string headerBackColorHex = (string)cell["HeaderBackColor"];
            // An empty header color falls back to the cell background, so the strip is drawn but
            // looks seamless.
            Color headerBackColor = String.IsNullOrEmpty(headerBackColorHex) ? backColor : ColorTranslator.FromHtml(headerBackColorHex);
            Brush headerBackBrush = new SolidBrush(headerBackColor);
            // Inset by one pixel on each side so the inner border drawn just above stays visible.
            g.FillRectangle(headerBackBrush, cellStart + 1, top + 1, width - 2, _calendar.CellHeaderHeight);

            Rectangle headerRect = new Rectangle(cellStart, top, width, _calendar.CellHeaderHeight);
			StringFormat sf = new StringFormat { Alignment = StringAlignment.Far };
			string text = (string)cell["HeaderText"];
            Brush brush = new SolidBrush(_calendar.HeaderFontColor);
            g.DrawString(text, FontSizeParser.Parse(_calendar.HeaderFontFamily, _calendar.HeaderFontSize), brush, headerRect, sf);
        }

        void DrawCells(Graphics g)
        {
            // The cell list is flat and row-major, so row 2, column 3 of a 7-column grid is
            // cells[2 * 7 + 3] = cells[17].
            List<Hashtable> cells = _calendar.GetCells();
            int rows = _calendar.GetRowCount();
            int cols = _calendar.GetColCount();

            for (int j = 0; j < rows; j++)
            {
                for (int i = 0; i < cols; i++)
                {
                    DrawCell(g, i, j, cells[j * cols + i]);
                }
            }
        }

        /// <summary>
        /// Draws one segment of an event inside a week row, spanning ColWidth columns starting at
        /// ColStart, at the vertical slot of its line.
        /// </summary>
        void DrawEvent(Graphics g, EventPart e)
        {
            ProcessedEvent pe = (ProcessedEvent) e.Ev;

            // Two pixels of margin on the left; subtracting 4 from the summed width leaves two on
            // the right too, e.g. a 3-column span of 142-pixel cells gives w = 426 - 4 = 422.
            int x = GetCellStart(e.ColStart) + 2;
            int w = 0;
            for (int z = 0; z < e.ColWidth; z++)
            {
                w += GetCellWidth(e.ColStart + z);
            }
            w -= 4;
            int y = GetEventTop(e.Row, e.Line);
            int h = _calendar.EventHeight;

            Brush brush = new SolidBrush(ColorTranslator.FromHtml(pe.BackColor));

            g.FillRectangle(brush, x, y, w, h);

            // The text area is one pixel narrower than the fill so text does not touch the right
            // border.
            Rectangle r = new Rectangle(x, y, w - 1, h);


            // With the text on the bottom layer it is drawn first and the time labels paint over
            // it; otherwise the text and its background patch paint over the times.
            if (_calendar.EventTextLayer == Layer.Bottom)
            {
                DrawEventText(g, pe, r);
                if (_calendar.EventStartTime) DrawEventLeft(g, e, r);
                if (_calendar.EventEndTime) DrawEventRight(g, e, r);
            }
            else
            {
                if (_calendar.EventStartTime) DrawEventLeft(g, e, r);
                if (_calendar.EventEndTime) DrawEventRight(g, e, r);
                DrawEventText(g, pe, r);
            }

            Pen pen = new Pen(_calendar.EventBorderColor);
            g.DrawRectangle(pen, x, y, w, h);
        }

        /// <summary>
        /// Unwraps the segment so the shared overload can tell whether the real start falls in this
        /// row.
        /// </summary>
        void DrawEventLeft(Graphics g, EventPart e, Rectangle textRect)
        {
            DrawEventLeft(g, (ProcessedEvent) e.Ev, textRect, e.StartsHere);
        }

        /// <summary>
        /// Draws the start time, or "~" when the event began in an earlier row, over a patch of the
        /// event's back color so it stays readable.
        /// </summary>
        void DrawEventLeft(Graphics g, ProcessedEvent pe, Rectangle textRect, bool startsHere)
        {
            string text = startsHere ? TimeFormatter.GetHourMinutes(pe.Start, _calendar.TimeFormat) : "~";

            Brush b = new SolidBrush(_calendar.EventTimeFontColor);
            Font font = FontSizeParser.Parse(_calendar.EventTimeFontFamily, _calendar.EventTimeFontSize);
            // Centered text leaves the left edge free, so the time sits at the top-left corner of
            // the text rectangle.
            if (_calendar.EventTextAlignment == TextAlignment.Center)
            {
                StringFormat sfTime = new StringFormat { Alignment = StringAlignment.Near };

                Size s = Size.Ceiling(g.MeasureString(text, font));
                Rectangle timeRect = new Rectangle(textRect.Location, s);

                g.FillRectangle(new SolidBrush(ColorTranslator.FromHtml(pe.BackColor)), timeRect);
                g.DrawString(text, font, b, textRect, sfTime);
                return;
            }

            StringFormat sf = new StringFormat { Alignment = StringAlignment.Far };
            Size size = Size.Ceiling(g.MeasureString(text, font));
            
            // Otherwise the time is right-aligned into the space the text indent leaves; with a
            // 40-pixel indent and a 50-pixel-wide label r.X is X - 10, which the next block moves
            // back to X with width 40.
            Rectangle r = new Rectangle(textRect.X + _calendar.EventTextLeftIndent - size.Width, textRect.Y, size.Width, size.Height);
            if (r.X < textRect.X)
            {
                int diff = textRect.X - r.X;
                r.X += diff;
                r.Width -= diff;
            }
            g.FillRectangle(new SolidBrush(ColorTranslator.FromHtml(pe.BackColor)), r);
            g.DrawString(text, font, b, r, sf);
        }

        void DrawEventRight(Graphics g, EventPart e, Rectangle textRect)
        {
            DrawEventRight(g, (ProcessedEvent)e.Ev, textRect, e.EndsHere);
        }
        
        /// <summary>
        /// Draws the end time, or "~" when the event continues into a later row, right-aligned at
        /// the right edge of the text rectangle.
        /// </summary>
        void DrawEventRight(Graphics g, ProcessedEvent pe, Rectangle textRect, bool endsHere)
        {
            string text = endsHere ? TimeFormatter.GetHourMinutes(pe.End, _calendar.TimeFormat) : "~";

            Brush b = new SolidBrush(_calendar.EventTimeFontColor);
            StringFormat sf = new StringFormat { Alignment = StringAlignment.Far };
            Font font = FontSizeParser.Parse(_calendar.EventTimeFontFamily, _calendar.EventTimeFontSize);

            Size size = Size.Ceiling(g.MeasureString(text, font));
            // The background patch is sized to the measured text and placed flush right, matching
            // where far alignment puts the string inside textRect.
            Rectangle r = new Rectangle(textRect.X + textRect.Width - size.Width, textRect.Y, size.Width, size.Height);
            g.FillRectangle(new SolidBrush(ColorTranslator.FromHtml(pe.BackColor)), r);
            g.DrawString(text, font, b, textRect, sf);
        }

        /// <summary>
        /// Chooses the drawing path that matches how PrepareEvents filled the data: _cellEvents in
        /// cell mode, _rows otherwise.
        /// </summary>
        void DrawEvents(Graphics g)
        {
            if (_calendar.EventStackingMode == StackingMode.Cell)
            {
                DrawEventsCells(g);
                return;
            }
            DrawEventsRows(g);
        }

        void DrawEventsCells(Graphics g)
        {
            int columnIndex = 0;
            // _cellEvents is indexed by column first, so "column" holds one column's cells.
            foreach (List<Cell> column in _cellEvents)
            {
                int rowIndex = 0;
                foreach (Cell c in column)
                {
                    // Each cell's events are rendered into a separate bitmap the size of the cell,
                    // placed at the cell's top-left, and disposed right after copying.
                    Image cellImage = GetCellEvents(c, columnIndex);

                    int x = GetCellStart(columnIndex);
                    // rowIndex counts cells within a column, so it is the week row, which
                    // GetRowTop turns into a y position.
                    int y = GetRowTop(rowIndex);
                    g.DrawImage(cellImage, x, y);
                    cellImage.Dispose();

                    rowIndex ++;
                }
                columnIndex ++;
            }

        }
        /// <summary>
        /// Walks every row, line and segment; the row and line stored in each segment decide its y
        /// position, not the loop order.
        /// </summary>
        void DrawEventsRows(Graphics g)
        {
            foreach (Row r in _rows)
            {
                foreach (Line l in r.Lines)
                {
                    foreach (EventPart e in l.Events)
                    {
                        DrawEvent(g, e);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the event's InnerHtml text and first paints a background patch under the text
        /// extent, so whatever was drawn below it in the same rectangle is covered only where the
        /// text is.
        /// </summary>
        void DrawEventText(Graphics g, ProcessedEvent pe, Rectangle textRect)
        {
            Brush b = new SolidBrush(_calendar.EventFontColor);
            Rectangle r = new Rectangle(textRect.Location, textRect.Size);
            StringFormat sf = new StringFormat();
            Font font = FontSizeParser.Parse(_calendar.EventFontFamily, _calendar.EventFontSize);
            
            if (_calendar.EventTextAlignment == TextAlignment.Center)
            {
                sf.Alignment = StringAlignment.Center;

                // The patch is centered on the rectangle; if the text is wider than the rectangle
                // the patch falls back to the whole rectangle.
                Size s = Size.Ceiling(g.MeasureString(pe.InnerHtml, font));

                Rectangle centerRect = new Rectangle(textRect.X + textRect.Width/2 - s.Width/2, textRect.Y, s.Width, s.Height);

                if (centerRect.Width > textRect.Width)
                {
                    centerRect = new Rectangle(textRect.Location, textRect.Size);
                }

                g.FillRectangle(new SolidBrush(ColorTranslator.FromHtml(pe.BackColor)), centerRect);

            }
            else {
                // Left-aligned text is shifted right by the indent, leaving room for the start
                // time drawn by DrawEventLeft.
                r.X += _calendar.EventTextLeftIndent;
                r.Width -= _calendar.EventTextLeftIndent;

                Size s = Size.Ceiling(g.MeasureString(pe.InnerHtml, font));

                Rectangle contentRect = new Rectangle(r.Location, s);

                // The patch is clipped to the available area so a long text cannot paint outside
                // the event box.
                contentRect.Width = Math.Min(r.Width, contentRect.Width);
                contentRect.Height = Math.Min(r.Height, contentRect.Height);

                g.FillRectangle(new SolidBrush(ColorTranslator.FromHtml(pe.BackColor)), contentRect);
            }

            g.DrawString(pe.InnerHtml, font, b, r, sf);
        }

        /// <summary>
        /// Draws the day-name headers across the top strip; with weekends hidden, any header whose
        /// date (FirstDay plus its index) is a Saturday or Sunday is skipped.
        /// </summary>
        void DrawHeader(Graphics g)
        {
            List<Hashtable> headers = _calendar.GetHeaders();
            for (int i = 0; i < headers.Count; i++)
            {
                Hashtable hc = headers[i];
                if (!_calendar.ShowWeekend)
                {
                    DateTime firstDate = _calendar.FirstDay;
                    DateTime d = firstDate.AddDays(i);
                    if (d.DayOfWeek == DayOfWeek.Saturday)
                        continue;
                    if (_calendar.FirstDay.AddDays(i).DayOfWeek == DayOfWeek.Sunday)
                        continue;
                }
                // Header hashtables supply the HTML color string and the text drawn into the
                // column at index i.
                DrawHeaderCell(g, i, ColorTranslator.FromHtml((string)hc["BackColor"]), (string)hc["InnerHTML"]);
            }
        }

        /// <summary>
        /// Draws one header box at the top of the image; the grid below starts at HeaderHeight, as
        /// GetRowTop does.
        /// </summary>
        void DrawHeaderCell(Graphics g, int col, Color backColor, string innerHtml)
        {
            const int y = 0;
            int height = _calendar.HeaderHeight;

            int x = GetCellStart(col);
            int width = GetCellWidth(col);

            Rectangle backRectangle = new Rectangle(x, y, width, height);
            Rectangle textRectangle = new Rectangle(x, y, width, height);

            StringFormat sf = new StringFormat {Alignment = StringAlignment.Center};
        	
			g.FillRectangle(new SolidBrush(backColor), backRectangle);
            g.DrawRectangle(new Pen(_calendar.BorderColor, 1), backRectangle);
            g.DrawString(innerHtml, FontSizeParser.Parse(_calendar.HeaderFontFamily, _calendar.HeaderFontSize), new SolidBrush(_calendar.HeaderFontColor), textRectangle, sf);
        }

        /// <summary>
        /// Produces the finished image; rows must exist before events are placed, and events must
        /// be placed before GetHeight, since row heights grow with the number of event lines.
        /// </summary>
        internal Bitmap Export()
        {
            PrepareRows();
            PrepareEvents();

            int width = GetWidth();
            int height = GetHeight();
            // The caller owns the returned bitmap; the Graphics object is disposed here.
            Bitmap target = new Bitmap(width, height);

            Graphics g = Graphics.FromImage(target);
            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

            // Cells go first so headers and events are painted on top of them.
            DrawCells(g);
            DrawHeader(g);
            DrawEvents(g);

            // The outer border is one pixel inside the bitmap on every side, hence width - 1 and
            // height - 1.
            g.DrawRectangle(new Pen(_calendar.BorderColor, 1), 0, 0, width - 1, height - 1);
            g.Dispose();

            return target;
        }

        /// <summary>
        /// Renders all events of one day cell into a new bitmap sized by the column width and
        /// MinCellHeight; events are stacked below the cell header, each taking EventHeight + 2
        /// pixels, and any event placed past MinCellHeight falls outside the bitmap and is not
        /// shown.
        /// </summary>
        Image GetCellEvents(Cell c, int column)
        {
            int width = GetCellWidth(column);
            int height = _calendar.MinCellHeight;
            Bitmap b = new Bitmap(width, height);

            Graphics g = Graphics.FromImage(b);
            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

            int lineNo = 0;
            foreach (ProcessedEvent e in c.Events)
            {
                int x = 2;
                // For example, with a 20-pixel cell header and 16-pixel events, the third event
                // (lineNo 2) starts at 20 + 18 * 2 = 56.
                int y = _calendar.CellHeaderHeight + (_calendar.EventHeight + 2) * lineNo;
                int w = width - 4;
                int h = _calendar.EventHeight;

                Brush brush = new SolidBrush(ColorTranslator.FromHtml(e.BackColor));

                g.FillRectangle(brush, x, y, w, h);

                Rectangle r = new Rectangle(x, y, w, h);

                if (_calendar.EventTextLayer == Layer.Bottom)
                {
                    DrawEventText(g, e, r);
                    // An event is stored only in its start day's cell, so both ends are passed as
                    // "here" and real times are shown instead of "~".
                    if (_calendar.EventStartTime) DrawEventLeft(g, e, r, true);
                    if (_calendar.EventEndTime) DrawEventRight(g, e, r, true);
                }
                else
                {
                    if (_calendar.EventStartTime) DrawEventLeft(g, e, r, true);
                    if (_calendar.EventEndTime) DrawEventRight(g, e, r, true);
                    DrawEventText(g, e, r);
                }


                Pen pen = new Pen(_calendar.EventBorderColor);
                g.DrawRectangle(pen, x, y, w, h);
                lineNo++;
            }
            g.Dispose();
            return b;
        }

        /// <summary>
        /// The x coordinate of a column is the sum of widths of the columns before it, e.g. column
        /// 3 of a 1000-pixel, 7-column grid starts at 3 * 142 = 426.
        /// </summary>
        int GetCellStart(int x)
        {
            int start = 0;
            for (int i = 0; i < x; i++)
            {
                start += GetCellWidth(i);
            }
            return start;
        }

        /// <summary>
        /// Columns share the width equally and the last one takes the remainder, so with 1000
        /// pixels and 7 columns columns 0 to 5 get 142 and column 6 gets 142 + 6 = 148, totalling
        /// exactly 1000.
        /// </summary>
        int GetCellWidth(int x)
        {
            if (x == _calendar.GetColCount() - 1)
            {
                return GetWidth() / _calendar.GetColCount() + GetWidth() % _calendar.GetColCount();
            }
            return GetWidth() / _calendar.GetColCount();
        }

        int GetEventTop(int row, int line)
        {
            int y = _calendar.HeaderHeight;

            for (int i = 0; i < row; i++)
            {
                y += _rows[i].GetHeight();
            }

            // extra height
            y += _calendar.CellHeaderHeight;

            return y + line*(LineHeight() + LineSpace);
        }

        /// <summary>
        /// Image height is the top of the last row plus its height; a calendar with zero rows would
        /// make _rows[-1] throw.
        /// </summary>
        int GetHeight()
        {
            int last = _rows.Count - 1;
            Row r = _rows[last];
            return GetRowTop(last) + r.GetHeight();
        }

        /// <summary>
        /// Builds the render arguments with the control's default back color and the event text,
        /// lets the OnBeforeEventRender handler change them, then copies the results and the
        /// event's own fields into a ProcessedEvent.
        /// </summary>
        ProcessedEvent GetProcessedEvent(Event e)
        {
            DayPilot.Web.Ui.Events.Month.BeforeEventRenderEventArgs ea = new DayPilot.Web.Ui.Events.Month.BeforeEventRenderEventArgs(e, _calendar.TagFields, _calendar.ServerTagFields)
                                                                         { BackgroundColor = ColorTranslator.ToHtml(_calendar.EventBackColor), InnerHTML = e.Text, ToolTip = e.Text };

            if (_calendar.ContextMenu != null)
            {
                ea.ContextMenuClientName = _calendar.ContextMenu.ClientObjectName;
            }
        
            // This runs once per event while events are being distributed, before any drawing, so
            // handler changes apply to every row or cell the event appears in.
            _calendar.OnBeforeEventRender(ea);

            return new ProcessedEvent { BackColor = ea.BackgroundColor, InnerHtml = ea.InnerHTML, AllDay = e.AllDay, End = e.End, ResourceId = e.ResourceId, Start = e.Start, Sort = e.Sort, Tags = e.Tags, Text = e.Text, Value = e.Value };
        }

        /// <summary>
        /// In cell mode every row is MinCellHeight tall, so the top is a simple product; otherwise
        /// earlier rows can differ in height and are summed.
        /// </summary>
        int GetRowTop(int index)
        {
            if (_calendar.EventStackingMode == StackingMode.Cell)
            {
                return _calendar.HeaderHeight + index*_calendar.MinCellHeight;
            }
            int y = _calendar.HeaderHeight;
            for (int i = 0; i < index; i++)
            {
                y += _rows[i].GetHeight();
            }
            return y;
        }

		/// <summary>
		/// Date of the first visible cell; week rows and day cells are offset from it in whole
		/// days.
		/// </summary>
		DateTime StartDate { get { return _calendar.VisibleStart; } }

        static DateTime GetStart(int year, int month, DayOfWeek weekStart)
        {
            DateTime dt = new DateTime(year, month, 1);
            return Week.FirstDayOfWeek(dt, weekStart);
        }

        /// <summary>
        /// Pixel widths above zero are used as is; a percentage is applied to a 1000-pixel base
        /// (80% gives 800); any other unit, or a non-positive pixel width, falls back to 1000.
        /// </summary>
        int GetWidth()
        {
            if ( _calendar.Width.Type == System.Web.UI.WebControls.UnitType.Pixel && _calendar.Width.Value > 0) return (int) _calendar.Width.Value;
            if (_calendar.Width.Type == System.Web.UI.WebControls.UnitType.Percentage)
            {
                return (int) Math.Floor(1000*_calendar.Width.Value/100);
            }
            // default
            return 1000;
        }

        /// <summary>
        /// One line slot is the event height plus spacing; callers add LineSpace again, so lines
        /// are EventHeight + 2 pixels apart.
        /// </summary>
        int LineHeight()
        {
            return _calendar.EventHeight + LineSpace;
        }

        void PrepareEvents()
        {
            if (_calendar.EventStackingMode == StackingMode.Cell)
            {
                PrepareEventsCells();
                return;
            }
            PrepareEventsRows();
        }

        /// <summary>
        /// Builds a column-major grid of one-day cells, starting at StartDate + (row * 7 + column)
        /// days, then places each event only in the cell whose day contains its start, and finally
        /// sorts each cell's events.
        /// </summary>
        void PrepareEventsCells()
        {
            _cellEvents = new List<List<Cell>>();

            for (int i = 0; i < _calendar.GetColCount(); i++)
            {
                List<Cell> column = new List<Cell>();
                _cellEvents.Add(column);
                for (int j = 0; j < _calendar.GetRowCount(); j++)
                {
                    Cell cell = new Cell();
                    cell.Start = StartDate.AddDays(j*7 + i);
                    cell.End = cell.Start.AddDays(1);
                    column.Add(cell);
                }
            }
            foreach (Event e in _calendar.Items)
            {
                // Events that end before they start are skipped entirely, and the render handler
                // is not called for them.
                if (e.Start > e.End)
                    continue;

                ProcessedEvent pe = GetProcessedEvent(e);

                for (int i = 0; i < _calendar.GetColCount(); i++)
                {
                    for (int j = 0; j < _calendar.GetRowCount(); j++)
                    {
                        Cell cell = _cellEvents[i][j];

                        // A multi-day event is not spread across days here; it appears only in the
                        // cell where it starts.
                        if (e.Start < cell.Start || e.Start >= cell.End)
                            continue;

                        cell.Events.Add(pe);
                    }
                }
            }


            for (int i = 0; i < _calendar.GetColCount(); i++)
            {
                for (int j = 0; j < _calendar.GetRowCount(); j++)
                {
                    Cell cell = _cellEvents[i][j];
                    cell.Events.Sort(new EventComparerCustom(_calendar.SortFields.Directions));
                }
            }
        }


        /// <summary>
        /// Adds each processed event to every week row it overlaps, so an event crossing a week
        /// boundary becomes one segment per row; then sorts each row and assigns every segment to
        /// the first line with free columns.
        /// </summary>
        void PrepareEventsRows()
        {
            foreach (Event e in _calendar.Items)
            {
                if (e.Start > e.End)
                    continue;

                ProcessedEvent pe = GetProcessedEvent(e);

                foreach (Row r in _rows)
                {
                    if (!r.BelongsHere(pe))
                        continue;

                    r.Events.Add(pe);
                }
            }

            int rowIndex = 0;
            foreach (Row r in _rows)
            {
                // Sorting before placement fixes which events get the upper lines, because
                // PutIntoLine takes the first free line in order.
                r.Events.Sort(new EventComparerCustom(_calendar.SortFields.Directions));

                foreach (Event e in r.Events)
                {
                    int col = r.GetStartColumn(e);
                    int span = r.GetWidth(e);

                    r.PutIntoLine(e, col, span, rowIndex);
                }
                rowIndex++;
            }
        }

        /// <summary>
        /// Creates one row per week; each row starts 7 days after the previous one and spans as
        /// many days as there are columns.
        /// </summary>
        void PrepareRows()
        {
            _rows = new List<Row>();
            for (int i = 0; i < _calendar.GetRowCount(); i++)
            {
                Row row = new Row();
                row.Export = this;
				row.Start = StartDate.AddDays(i*7);
				row.End = row.Start.AddDays(_calendar.GetColCount());
                _rows.Add(row);
            }
        }


        /// <summary>
        /// One day in cell stacking mode; Events holds ProcessedEvent instances, which
        /// GetCellEvents relies on when it casts them back.
        /// </summary>
        class Cell
        {
            internal DateTime End;
            internal readonly List<Event> Events = new List<Event>();
            internal DateTime Start;
        }

        /// <summary>
        /// One piece of an event inside a single week row: its column range, its line slot and the
        /// row it belongs to, which decide where DrawEvent places it.
        /// </summary>
        class EventPart
        {
            internal int ColStart;
            internal int ColWidth;
            internal Event Ev;
            internal int Line;

            internal int Row;
            internal Row ThisRow;

            internal bool EndsHere
            {
                get
                {
                    // True when the event ends within this row, so the real end time is drawn
                    // instead of "~".
                    return ThisRow.End >= Ev.End;
                }
            }

            internal bool StartsHere { 
                get {
                    // True when the event starts within this row; earlier starts are shown as "~".
                    return ThisRow.Start <= Ev.Start;
                }
            }
        }

        /// <summary>
        /// A horizontal slot within a week row holding segments whose column ranges do not overlap.
        /// </summary>
        class Line
        {
            readonly List<EventPart> _events = new List<EventPart>();

            internal void AddEvent(Event ev, int colStart, int colWidth, int row, int index, Row thisRow)
            {
                EventPart eventPart = new EventPart()
                                          {
                                              Ev = ev,
                                              ColStart = colStart,
                                              ColWidth = colWidth,
                                              Row = row,
                                              Line = index,
                                              ThisRow = thisRow
                                          };
                _events.Add(eventPart);
            }

            /// <summary>
            /// Column ranges are treated as inclusive; an existing segment at columns 2 to 4 (start
            /// 2, width 3) blocks a new one starting at 4, since 4 &gt;= 2 and 4 &lt;= 4.
            /// </summary>
            internal bool IsFree(int colStart, int colWidth)
            {
                foreach (EventPart e in _events)
                {
                    if (colStart + colWidth - 1 >= e.ColStart && colStart <= e.ColStart + e.ColWidth - 1)
                        // overlap
                        return false;
                }
                return true;
            }

            internal List<EventPart> Events 
            {
                get
                {
                    return _events;
                }
            }
        }

        /// <summary>
        /// An event together with the back color and inner HTML chosen during OnBeforeEventRender.
        /// </summary>
        class ProcessedEvent : Event
        {
            internal string BackColor;
            internal string InnerHtml;
        }

        /// <summary>
        /// One week row: its date range, the events overlapping it, and the lines they were packed
        /// into.
        /// </summary>
        class Row
        {
            internal DateTime End;
            internal MonthExport Export;
            internal DateTime Start;

            internal readonly List<Event> Events = new List<Event>();
            internal readonly List<Line> Lines = new List<Line>();

            internal bool BelongsHere(Event ev)
            {
                // The overlap test alone would drop a zero-length event exactly at the row start,
                // since its end is not after Start; the first clause keeps it in this row.
                return (ev.End == ev.Start && ev.Start == Start) || (ev.End > Start && ev.Start < End);
            }

            /// <summary>
            /// Counts calendar-day boundaries between the dates, ignoring time of day, e.g. Monday
            /// 23:00 to Wednesday 01:00 gives 2; throws if first is later than second.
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
                    days ++;
                }
                return days;
            }

            /// <summary>
            /// Number of extra days an event reaches beyond its first day; an end exactly at
            /// midnight does not count that day, so Monday 10:00 to Wednesday 00:00 gives 2 - 1 =
            /// 1.
            /// </summary>
            static int DaysSpan(DateTime first, DateTime second)
            {
                if (first == second)
                    return 0;
                int diff = DaysDiff(first, second);
                // adjust if second is midnight
                if (second == second.Date)
                    diff --;
                return diff;
            }

            /// <summary>
            /// Height fits every line plus the cell header but is never below MinCellHeight; with 3
            /// lines, EventHeight 20, CellHeaderHeight 18 and MinCellHeight 100 it is max(3 * 22 +
            /// 18, 100) = 100.
            /// </summary>
            internal int GetHeight()
            {
                return Math.Max(Lines.Count * (Export.LineHeight() + LineSpace) + Export._calendar.CellHeaderHeight, Export._calendar.MinCellHeight);
            }

            /// <summary>
            /// Clips the event end to the row end so spans never extend past this row.
            /// </summary>
            DateTime GetPartEnd(Event ev)
            {
                if (End >= ev.End)
                    return ev.End;
                return End;
            }

            /// <summary>
            /// Clips the event start to the row start, so an event from an earlier week begins at
            /// column 0.
            /// </summary>
            DateTime GetPartStart(Event ev)
            {
                if (Start <= ev.Start)
                    return ev.Start;
                return Start;
            }

            internal int GetStartColumn(Event ev)
            {
                DateTime adjusted = GetPartStart(ev);
                return DaysDiff(Start, adjusted);
            }

            internal int GetWidth(Event ev)
            {
                // A segment covers at least one column; a zero-length or same-day event gives 0 +
                // 1 = 1.
                return DaysSpan(GetPartStart(ev), GetPartEnd(ev)) + 1;
            }

            /// <summary>
            /// First-fit placement: the segment goes into the first existing line whose columns are
            /// free, otherwise into a new line appended at the bottom, whose index is the current
            /// line count.
            /// </summary>
            internal void PutIntoLine(Event ev, int colStart, int colWidth, int row)
            {
                for (int i = 0; i < Lines.Count; i++)
                {
                    Line l = Lines[i];
                    if (!l.IsFree(colStart, colWidth))
                        continue;
                    l.AddEvent(ev, colStart, colWidth, row, i, this);
                    return;
                }
                Line line = new Line();
                line.AddEvent(ev, colStart, colWidth, row, Lines.Count, this);
                Lines.Add(line);
            }
        }
    }
}
