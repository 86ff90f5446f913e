using System;

namespace DayPilot.Web.Ui.Data
{
    /// <summary>
    /// One cell of the scheduler's time header. Left and Width start at the pixel positions of
    /// Start and End over the shown cells; a hidden cell starts with zero width.
    /// </summary>
    internal class TimeHeaderCell
    {
        private readonly DateTime _start;
        private readonly DateTime _end;

        internal TimeHeaderCell(DayPilotScheduler scheduler, DateTime start, DateTime end)
        {
            _start = start;
            _end = end;
            Left = scheduler.GetPixels(start).Left;
            Width = scheduler.GetPixels(end).Left - Left;
        }

        /// <summary>
        /// The row index: group rows count from 0 at the top, and the row of single cells comes
        /// last.
        /// </summary>
        public int Level { get; set; }

        public bool IsColGroup { get; set; }

        /// <summary>
        /// HTML color string, e.g. "#ECE9D8".
        /// </summary>
        public string BackColor { get; set; }

        public string ToolTip { get; set; }

        public string InnerHtml { get; set; }

        public int Left { get; set; }

        public int Width { get; set; }

        public DateTime Start
        {
            get { return _start; }
        }

        public DateTime End
        {
            get { return _end; }
        }

        public void SetToolTip(string toolTip)
        {
            ToolTip = toolTip;
        }
    }
}
