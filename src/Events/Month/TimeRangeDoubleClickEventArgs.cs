/*
 * Arguments for a double click on a time range in the month view, holding its start and end.
 */
using System;
using DayPilot.Json;

namespace DayPilot.Web.Ui.Events.Month
{
    public class TimeRangeDoubleClickEventArgs : DayPilotEventArgs
    {
        private DateTime end;
        private DateTime start;

        /// <summary>
        /// Start and end are cast from the "start" and "end" JSON parameters, and the raw data is
        /// kept in Data.
        /// </summary>
        internal TimeRangeDoubleClickEventArgs(JsonData parameters, JsonData data)
        {
            start = (DateTime)parameters["start"];
            end = (DateTime)parameters["end"];
            Data = data;
        }

        /// <summary>
        /// This overload takes the times directly and leaves Data unset.
        /// </summary>
        internal TimeRangeDoubleClickEventArgs(DateTime start, DateTime end)
        {
            this.start = start;
            this.end = end;
        }

        public DateTime End
        {
            get { return end; }
        }

        public DateTime Start
        {
            get { return start; }
        }
    }
}
