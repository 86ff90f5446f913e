/*
 * Pairs one event's data with a settable Rule: value, start, end and text are copied from the
 * Event once at construction and exposed read-only, the tags are wrapped with the caller's
 * tagFields, and Rule stays null until a handler assigns a RecurrenceRule.
 */
using System;
using DayPilot.Web.Ui.Data;
using DayPilot.Web.Ui.Recurrence;

namespace DayPilot.Web.Ui.Events.Month
{
    public class BeforeEventRecurrenceEventArgs
    {
        private readonly DateTime end;
        private readonly DateTime start;
        private readonly string text;
        private readonly string val;
        private readonly TagCollection tag;
        private RecurrenceRule rule;

        internal BeforeEventRecurrenceEventArgs(Event e, string[] tagFields)
        {
            val = e.Value;
            tag = new TagCollection(tagFields, e.Tags);
            start = e.Start;
            end = e.End;
            text = e.Text;
        }

        public DateTime End
        {
            get { return end; }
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
