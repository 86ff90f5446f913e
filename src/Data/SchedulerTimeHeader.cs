/*
 * Builds the scheduler's time header: a bottom row of fixed-length cells (the timeline) and one
 * group row for each configured time header level, with every cell placed in pixels by the
 * scheduler. PrepareTimeline must run before PrepareGrouplines, which throws otherwise. GetList
 * then returns the group rows followed by the timeline, and GetHash hashes that list. Each cell
 * goes through the scheduler's before-render hook. Group boundaries come from AddGroupSize, which
 * caps them at the end of the visible range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DayPilot.Web.Ui.Enums;
using DayPilot.Web.Ui.Events;
using DayPilot.Web.Ui.Events.Scheduler;
using DayPilot.Utils;
using DayPilot.Web.Ui.Json;
using ViewType = DayPilot.Web.Ui.Enums.Scheduler.ViewTypeEnum;

namespace DayPilot.Web.Ui.Data
{

    internal class SchedulerTimeHeader
    {
        /// <summary>
        /// The scheduler whose start date, cell duration, calendar and header settings drive every
        /// calculation here; it is set once in the constructor.
        /// </summary>
        private readonly DayPilotScheduler _scheduler;
        /// <summary>
        /// One row per TimeHeaders entry, where the list index equals the level; it is filled by
        /// PrepareGrouplines.
        /// </summary>
        private List<TimeHeaderRow> _grouplines;

        /// <summary>
        /// The bottom row of cells; it is null until PrepareTimeline runs.
        /// </summary>
        private TimeHeaderRow _timeline;

        internal SchedulerTimeHeader(DayPilotScheduler scheduler)
        {
            _scheduler = scheduler;
        }

        /// <summary>
        /// Returns the start of the group after from, capped at StartDate plus DaysHorizontally.
        /// Month and Year boundaries are pushed forward an hour at a time until the distance from
        /// from is a whole number of cells. Example: with 120-minute cells and from at Jan 15
        /// 01:00, Feb 1 00:00 is 24420 minutes away, and 24420 % 120 = 60. One more hour gives
        /// 24480 minutes, which divides evenly, so the boundary becomes Feb 1 01:00.
        /// </summary>
        private DateTime AddGroupSize(DateTime from, GroupByEnum groupBy)
        {
            DateTime seg;
            DateTime end;

            end = _scheduler.Calendar.AddDays(_scheduler.StartDate, _scheduler.DaysHorizontally);

            switch (groupBy)
            {
                case GroupByEnum.Hour:
                    seg = _scheduler.Calendar.AddHours(from, 1);
                    break;
                case GroupByEnum.Day:
                    seg = _scheduler.Calendar.AddDays(from, 1);
                    break;
                case GroupByEnum.Week:
                    // Starting one day ahead means that a from already on the week start moves a
                    // full week, not zero days.
                    seg = _scheduler.Calendar.AddDays(from, 1);
                    while (_scheduler.Calendar.GetDayOfWeek(seg) != _scheduler.ResolvedWeekStart)
                        seg = _scheduler.Calendar.AddDays(seg, 1);
                    break;
                case GroupByEnum.Month:
                    seg = _scheduler.Calendar.AddMonths(from, 1);
                    // AddMonths keeps the day of the month, so Jan 15 becomes Feb 15, and this
                    // loop walks it back to Feb 1.
                    while (_scheduler.Calendar.GetDayOfMonth(seg) > 1)
                        seg = _scheduler.Calendar.AddDays(seg, -1);
                    while ((seg - from).TotalMinutes % _scheduler.CellDuration != 0)
                        seg = _scheduler.Calendar.AddHours(seg, 1);
                    break;
                case GroupByEnum.Year:
                    seg = _scheduler.Calendar.AddYears(from, 1);
                    // This gives midnight on Jan 1 of the following year in the scheduler's
                    // calendar.
                    seg = new DateTime(_scheduler.Calendar.GetYear(seg), 1, 1, _scheduler.Calendar);
                    while ((seg - from).TotalMinutes % _scheduler.CellDuration != 0)
                        seg = _scheduler.Calendar.AddHours(seg, 1);
                    break;
                case GroupByEnum.None:
                    // With no grouping, the whole visible range is a single group.
                    seg = end;
                    break;
                default:
                    throw new ArgumentException("Invalid cellGroupBy value");
            }
            // The cap makes the last group end exactly where the visible range ends, even when
            // that is mid-week, mid-month or mid-year.
            if (seg > end)
                seg = end;

            return seg;
        }

        /// <summary>
        /// Sets the visible text of a group cell according to the grouping unit. Only the Week case
        /// sets a tooltip, and with a non-Gregorian calendar that case leaves the cell text
        /// untouched.
        /// </summary>
        private void FillTimeHeaderGroupHtml(TimeHeaderCell cell, DateTime from, DateTime to, int width, GroupByEnum groupBy)
        {
            var format = _scheduler.DateTimeFormatInfo;
            switch (groupBy)
            {
                case GroupByEnum.Hour:
                        // Non-Gregorian calendars show the bare 24-hour number from the
                        // scheduler's DateTimeFormatInfo, while Gregorian ones use TimeFormatter
                        // with the configured TimeFormat.
                        if (!(_scheduler.Calendar is System.Globalization.GregorianCalendar))
                        {
                            cell.InnerHtml = from.ToString("H", format);
                            break;
                        }
                        cell.InnerHtml = TimeFormatter.GetHour(from, _scheduler.TimeFormat, "{0} {1}");
                    break;
                case GroupByEnum.Day:
                        cell.InnerHtml = from.ToString(format.LongDatePattern, format);
                    break;
                case GroupByEnum.Week:
                    if (_scheduler.Calendar is System.Globalization.GregorianCalendar)
                    {
                        var to2 = to.AddSeconds(-1);
                        // The week label is the ISO 8601 number of the date that Week.Monday
                        // returns for from and the resolved week start.
                        var weeknr = Week.WeekNrISO8601(Week.Monday(from, _scheduler.ResolvedWeekStart));
                        cell.InnerHtml = String.Format("{0}", weeknr);
                        cell.ToolTip = String.Format("{0}", weeknr, to2);
                    }
                    break;
                case GroupByEnum.Month:
                        cell.InnerHtml = from.ToString("MMMM yyyy", format);
                    break;
                case GroupByEnum.Year:
                        cell.InnerHtml = from.ToString("yyyy", format);
                    break;
                case GroupByEnum.None:
                    cell.InnerHtml = String.Empty;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Serializes GetList to JSON, encodes it as ASCII and returns the SHA-1 digest in Base64,
        /// so equal header content gives an equal string.
        /// </summary>
        internal string GetHash()
        {
            var data = System.Text.Encoding.ASCII.GetBytes(SimpleJsonSerializer.Serialize(GetList()));
            var sha = new System.Security.Cryptography.SHA1CryptoServiceProvider();
            var hash = sha.ComputeHash(data);
            return Convert.ToBase64String(hash);
        }

        /// <summary>
        /// Group rows come first, in level order, and the timeline comes last; both prepare methods
        /// must have run.
        /// </summary>
        internal ArrayList GetList()
        {
            var result = new ArrayList();

            foreach (var row in _grouplines)
                result.Add(row.ToJson());

            result.Add(_timeline.ToJson());
            return result;
        }


        /// <summary>
        /// When ShowNonBusiness is off, cells starting on a Saturday or Sunday are always excluded.
        /// For cells shorter than a day (1440 minutes), starts before BusinessBeginsHour or at or
        /// after BusinessEndsHour are excluded too, unless BusinessEndsHour is 24 or more. Example:
        /// with business hours 9 to 18, a 17:30 start (17.5) is kept and an 18:00 start is dropped.
        /// </summary>
        private bool IncludeCell(DateTime start, DateTime end)
        {
            if (!_scheduler.ShowNonBusiness)
            {
                if (start.DayOfWeek == DayOfWeek.Sunday) return false;

                if (start.DayOfWeek == DayOfWeek.Saturday) return false;

                if (_scheduler.CellDuration < 1440)
                {
                    var hour = start.TimeOfDay.TotalHours;
                    if (hour < _scheduler.BusinessBeginsHour) return false;
                    if (_scheduler.BusinessEndsHour >= 24)
                        return true;

                    if (hour >= _scheduler.BusinessEndsHour) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Walks from StartDate to the range end in steps given by AddGroupSize and creates one
        /// cell per group. The cell's left edge and width are the difference between the GetPixels
        /// positions of its boundaries.
        /// </summary>
        private TimeHeaderRow PrepareGroupline(int level)
        {
            var groupline = new TimeHeaderRow();

            GroupByEnum cellGroupBy = _scheduler.TimeHeaders[level].GroupBy;

            // The Days view accepts only Hour or None grouping and throws for any other value.
            if (_scheduler.ViewType == ViewType.Days && cellGroupBy != GroupByEnum.Hour && cellGroupBy != GroupByEnum.None)
                throw new ArgumentException("Set CellGroupBy property to either Hour or None. Other values are not allowed in Days view.");

            var end = _scheduler.StartDate.AddDays(_scheduler.DaysHorizontally);

            for (var seg = _scheduler.StartDate; seg < end; )
            {
                DateTime currentSegmentEnd = AddGroupSize(seg, cellGroupBy);

                int left = _scheduler.GetPixels(seg).Left;
                int width = _scheduler.GetPixels(currentSegmentEnd).Left - left;

                // A group that covers no pixels gets no cell, but the walk still moves past it.
                if (width <= 0)
                {
                    seg = currentSegmentEnd;
                    continue;
                }

                TimeHeaderCell cell = new TimeHeaderCell(_scheduler, seg, currentSegmentEnd);

                cell.Level = level;
                cell.IsColGroup = true;
                cell.BackColor = System.Drawing.ColorTranslator.ToHtml(_scheduler.HourNameBackColor);
                cell.ToolTip = String.Empty;

                // The args are created before the text is filled in, and the hook runs after that.
                // Left and Width are assigned only after the hook, so the pixel position always
                // comes from GetPixels.
                BeforeTimeHeaderRenderEventArgs args = BeforeTimeHeaderRenderEventArgs.FromCell(cell);

                FillTimeHeaderGroupHtml(cell, seg, currentSegmentEnd, width, cellGroupBy);

                // The tooltip falls back to the cell text whenever the fill step left it empty,
                // which covers every case except Gregorian weeks.
                if (cell.ToolTip == String.Empty) cell.SetToolTip(cell.InnerHtml);

                _scheduler.DoBeforeTimeHeaderRender(args);
                cell.Left = left;
                cell.Width = width;

                groupline.Add(cell);

                seg = currentSegmentEnd;
            }
            return groupline;
        }

        /// <summary>
        /// Rebuilds all group rows from scratch on each call, one per TimeHeaders entry, in level
        /// order.
        /// </summary>
        internal void PrepareGrouplines()
        {
            if (_timeline == null)
                throw new Exception("The timeline must be initialized before calling prepareGroupline().");

            _grouplines = new List<TimeHeaderRow>();

            for (var i = 0; i < _scheduler.TimeHeaders.Count; i++)
            {
                var groupline = PrepareGroupline(i);
                _grouplines.Add(groupline);
            }
        }

        /// <summary>
        /// Creates DaysHorizontally * 1440 / CellDuration cells using integer division. Example: 7
        /// days of 60-minute cells gives 168 cells, and any remainder minutes get no cell.
        /// </summary>
        internal void PrepareTimeline()
        {
            _timeline = new TimeHeaderRow();

            var cellcount = _scheduler.DaysHorizontally * 24 * 60 / _scheduler.CellDuration;

            for (var i = 0; i < cellcount; i++)
            {
                // Each start is computed from the index rather than added up from the previous
                // cell.
                var start = _scheduler.StartDate.AddMinutes(_scheduler.CellDuration * i);
                var end = start.AddMinutes(_scheduler.CellDuration);

                TimeHeaderCell cell = new TimeHeaderCell(_scheduler, start, end);
                // Level is set to the number of group rows, which places the timeline below every
                // group level.
                cell.Level = _scheduler.TimeHeaders.Count;
                cell.IsColGroup = false;
                cell.BackColor = System.Drawing.ColorTranslator.ToHtml(_scheduler.HourNameBackColor);

                // The label depends on the cell length. Under an hour it shows the two-digit
                // minute, under a day the hour, under a week the day of the month in the
                // scheduler's calendar, and otherwise the ISO week number of the start.
                if (_scheduler.CellDuration < 60)
                {
                    cell.InnerHtml = String.Format("{0:00}", start.Minute);
                    cell.ToolTip = start.Minute.ToString("00");
                }
                else if (_scheduler.CellDuration < 1440)
                {
                    cell.InnerHtml = TimeFormatter.GetHour(start, _scheduler.TimeFormat, "{0} {1}");
                }
                else if (_scheduler.CellDuration < 7*24*60)
                {
                    cell.InnerHtml = _scheduler.Calendar.GetDayOfMonth(start).ToString();  
                }
                else
                {
                    cell.InnerHtml = Week.WeekNrISO8601(start).ToString();
                }

                if (String.IsNullOrEmpty(cell.ToolTip))
                {
                    cell.ToolTip = cell.InnerHtml;
                }

#pragma warning disable 618
                BeforeTimeHeaderRenderEventArgs args = BeforeTimeHeaderRenderEventArgs.FromCell(cell);
#pragma warning restore 618
                // IncludeCell sets Visible first and the hook may change it. Only visible cells
                // are added, so the timeline can hold fewer cells than cellcount.
                args.Visible = IncludeCell(cell.Start, cell.End);

                _scheduler.DoBeforeTimeHeaderRender(args);
                if (args.Visible)
                    _timeline.Add(cell);
            }

        }
        
        /// <summary>
        /// Returns null until PrepareTimeline has run.
        /// </summary>
        internal TimeHeaderRow Timeline
        {
            get { return _timeline; }
        }
    }
}
