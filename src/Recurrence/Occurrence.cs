using System;

namespace DayPilot.Web.Ui.Recurrence
{
    /// <summary>
    /// One occurrence of a series. A plain one has no Id; a modified one carries the exception's
    /// own Id, Start, End and event (Tag).
    /// </summary>
    internal class Occurrence
    {
        internal Occurrence(DateTime start, DateTime end, string id, bool modified, object tag)
        {
            Start = start;
            End = end;
            Id = id;
            Modified = modified;
            Tag = tag;
        }

        public DateTime Start { get; private set; }
        public DateTime End { get; private set; }
        public string Id { get; private set; }
        public bool Modified { get; private set; }
        public object Tag { get; private set; }
    }
}
