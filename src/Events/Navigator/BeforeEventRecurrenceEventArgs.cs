/*
 * Built from separate values rather than an Event and without text; the tags are exposed as
 * ServerTag, built from tags and tagFields, and Rule stays null until a handler sets it.
 */
using System;
using DayPilot.Web.Ui.Data;
using DayPilot.Web.Ui.Recurrence;

namespace DayPilot.Web.Ui.Events.Navigator
{
    public class BeforeEventRecurrenceEventArgs
    {
        internal BeforeEventRecurrenceEventArgs(DateTime start, DateTime end, string val, string[] tags, string[] tagFields)
        {
            Value = val;
            ServerTag = new TagCollection(tagFields, tags);
            Start = start;
            End = end;
        }

        public DateTime End { get; private set; }

        public RecurrenceRule Rule { get; set; }

        public TagCollection ServerTag { get; private set; }

        public DateTime Start { get; private set; }

        public string Value { get; private set; }
    }
}
