using System;

namespace DayPilot.Web.Ui.Recurrence
{
    /// <summary>
    /// An exception to one occurrence of a series: the occurrence of MasterId that starts at
    /// Original is removed (Deleted) or replaced by this item's own event (Modified).
    /// </summary>
    internal class RecurEx : RecurInfo
    {
        internal RecurEx(RecurType type, string masterId, DateTime original, string id, DateTime start, DateTime end, object tag)
            : base(type, id, start, end, tag)
        {
            MasterId = masterId;
            Original = original;
        }

        internal string MasterId { get; private set; }
        internal DateTime Original { get; private set; }
    }
}
