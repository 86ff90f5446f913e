using System;

namespace DayPilot.Web.Ui.Events
{
    /// <summary>
    /// One time cell of the calendar, handed to BeforeCellRender before it is drawn. Only
    /// BackgroundColor is meant for the handler to change.
    /// </summary>
    public class BeforeCellRenderEventArgs : EventArgs
    {
        internal BeforeCellRenderEventArgs(DateTime start, DateTime end, string columnId, bool isBusiness, string backgroundColor)
        {
            Start = start;
            End = end;
            ColumnId = columnId;
            IsBusiness = isBusiness;
            BackgroundColor = backgroundColor;
        }

        /// <summary>
        /// HTML color of the cell. It starts as the calendar's BackColor for business cells and
        /// NonBusinessBackColor for the others.
        /// </summary>
        public string BackgroundColor { get; set; }

        /// <summary>
        /// Value of the resource column; null in the days views.
        /// </summary>
        public string ColumnId { get; private set; }

        public DateTime End { get; private set; }

        public bool IsBusiness { get; private set; }

        public DateTime Start { get; private set; }
    }
}
