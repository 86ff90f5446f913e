using System;
using System.Collections.Generic;

namespace DayPilot.Web.Ui.Data
{
    /// <summary>
    /// The part of an event that falls into one Day. Start and End are the event's times cut to
    /// the day; BoxStart and BoxEnd widen them to whole cells when UseBox is set.
    /// </summary>
    internal class EventPart
    {
        internal EventPart(Day day, Event ev, bool useBox)
        {
            Day = day;
            Event = ev;
            UseBox = useBox;
            Start = ev.Start < day.Start ? day.Start : ev.Start;
            End = ev.End > day.End ? day.End : ev.End;

            if (useBox)
            {
                BoxStart = ToCell(Start, Math.Floor);
                BoxEnd = ToCell(End, Math.Ceiling);
                // A zero-length event still fills one cell.
                if (BoxEnd == BoxStart)
                    BoxEnd = BoxStart.AddMinutes(day.cellDuration);
            }
            else
            {
                BoxStart = Start;
                BoxEnd = End;
            }
        }

        internal DateTime BoxEnd { get; private set; }

        internal DateTime BoxStart { get; private set; }

        internal Day Day { get; private set; }

        internal DateTime End { get; private set; }

        /// <summary>
        /// The column of overlapping events this part was put into. Set by Day.Load for timed
        /// events only.
        /// </summary>
        internal EvColumn EvColumn { get; set; }

        internal Event Event { get; private set; }

        internal DateTime Start { get; private set; }

        internal bool UseBox { get; private set; }

        /// <summary>
        /// Rounds time to the cell grid, which starts at midnight.
        /// </summary>
        private DateTime ToCell(DateTime time, Func<double, double> round)
        {
            double cells = round((time - time.Date).TotalMinutes / Day.cellDuration);
            return time.Date.AddMinutes(cells * Day.cellDuration);
        }
    }

    /// <summary>
    /// One of the side-by-side columns of a group of overlapping events: its left edge and width
    /// in percent of the day column.
    /// </summary>
    internal class EvColumn
    {
        /// <summary>
        /// End of the last box put into this column; the column is free from then on.
        /// </summary>
        internal DateTime End;

        internal int StartsAtPct;

        internal int WidthPct;
    }
}
