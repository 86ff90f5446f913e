/*
 * Event arguments holding an event's value, text, times, column, all-day flag and tags, all
 * read-only. Rule is the only settable member and lets a handler attach a recurrence rule.
 */
using System;
using DayPilot.Web.Ui.Recurrence;

namespace DayPilot.Web.Ui.Events.Calendar
{
    public class BeforeEventRecurrenceEventArgs
    {
        private readonly string columnId;
        private readonly DateTime end;
        private readonly bool isAllDay;
        /// <summary>
        /// Rule is null until a handler sets it.
        /// </summary>
        private RecurrenceRule rule;
        private readonly DateTime start;

        private readonly TagCollection tag;
        private readonly string text;
        private readonly string val;

        /// <summary>
        /// Reads the event's values once, at construction. ColumnId comes from the event's
        /// ResourceId, and the tags are wrapped together with the given tag field names.
        /// </summary>
        internal BeforeEventRecurrenceEventArgs(Data.Event e, string[] tagFields)
        {
            val = e.Value;
            tag = new TagCollection(tagFields, e.Tags);
            start = e.Start;
            end = e.End;
            text = e.Text;
            columnId = e.ResourceId;
            isAllDay = e.AllDay;
        }

        public string ColumnId
        {
            get { return columnId; }
        }

        public DateTime End
        {
            get { return end; }
        }

        public bool IsAllDay
        {
            get { return isAllDay; }
        }

        public RecurrenceRule Rule
        {
            get { return rule; }
            set { rule = value; }
        }

        public DateTime Start
        {
            get { return start; }
        }

        public TagCollection Tag
        {
            get { return tag; }
        }

        public string Text
        {
            get { return text; }
        }

        public string Value
        {
            get { return val; }
        }
    }
}
