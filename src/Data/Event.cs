using System;
using System.ComponentModel;

namespace DayPilot.Web.Ui.Data
{
    /// <summary>
    /// One calendar event as loaded from the data source. EventConverter turns it into a string and
    /// back, so it can be kept in view state.
    /// </summary>
    [TypeConverter(typeof(DayPilot.Web.Ui.Serialization.EventConverter))]
    public class Event
    {
        private string[] serverTags;

        public Event()
        {
        }

        public Event(DateTime start, DateTime end, string value, string text, string resourceId, string[] tags, string[] serverTags, bool allDay)
        {
            Start = start;
            End = end;
            Value = value;
            Text = text;
            ResourceId = resourceId;
            Tags = tags;
            this.serverTags = serverTags;
            AllDay = allDay;
        }

        public bool AllDay { get; set; }

        public DateTime End { get; set; }

        public bool Recurrent { get; set; }

        /// <summary>
        /// An occurrence of a series that has its own value is an exception from the series.
        /// </summary>
        public bool RecurrentException
        {
            get { return Recurrent && Value != null; }
        }

        public string RecurrentMasterId { get; set; }

        public string ResourceId { get; set; }

        public string[] ServerTags
        {
            get { return serverTags; }
        }

        /// <summary>
        /// Values of the EventSortExpression fields, in the order of the expression.
        /// </summary>
        public string[] Sort { get; set; }

        /// <summary>
        /// The data item the event was loaded from.
        /// </summary>
        public object Source { get; set; }

        public DateTime Start { get; set; }

        public string[] Tags { get; set; }

        public string Text { get; set; }

        public string Value { get; set; }
    }
}
