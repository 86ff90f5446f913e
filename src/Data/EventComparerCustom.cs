using System;
using System.Collections.Generic;

namespace DayPilot.Web.Ui.Data
{
    /// <summary>
    /// Orders events by their sort values (Event.Sort), each field ascending or descending as the
    /// matching direction says ("asc" or "desc"). Events without sort values keep their order.
    /// </summary>
    internal class EventComparerCustom : IComparer<Event>
    {
        private readonly string[] sortDirections;

        internal EventComparerCustom(string[] sortDirections)
        {
            this.sortDirections = sortDirections;
        }

        public int Compare(Event x, Event y)
        {
            if (x.Sort == null || y.Sort == null)
                return 0;
            for (int i = 0; i < x.Sort.Length && i < y.Sort.Length; i++)
            {
                int result = String.CompareOrdinal(x.Sort[i], y.Sort[i]);
                if (result == 0)
                    continue;
                bool desc = sortDirections != null && i < sortDirections.Length && sortDirections[i] == "desc";
                return desc ? -result : result;
            }
            return 0;
        }
    }
}
