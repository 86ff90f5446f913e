using System;
using System.Collections;

namespace DayPilot.Web.Ui.Data
{
    /// <summary>
    /// Orders events by start; of two events starting together the longer one comes first.
    /// </summary>
    internal class EventComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            Event a = (Event) x;
            Event b = (Event) y;

            int result = a.Start.CompareTo(b.Start);
            if (result == 0)
                result = b.End.CompareTo(a.End);
            return result;
        }
    }
}
