using System;
using System.Collections.Generic;
using System.Globalization;
using DayPilot.Utils;

namespace DayPilot.Web.Ui.Recurrence
{
    /// <summary>
    /// The master of a series: its first occurrence is Start-End and the rule repeats it.
    /// </summary>
    internal class RecurEvent : RecurInfo
    {
        private readonly RecurrenceRule rule;
        private readonly Dictionary<DateTime, RecurEx> exceptions = new Dictionary<DateTime, RecurEx>();

        private RecurEvent(RecurrenceRule rule, string id, DateTime start, DateTime end, object tag)
            : base(RecurType.Event, id, start, end, tag)
        {
            this.rule = rule;
            FirstDayOfWeek = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
        }

        public static RecurEvent FromRule(RecurrenceRule rule, DateTime start, DateTime end, string id, object tag)
        {
            return new RecurEvent(rule, id, start, end, tag);
        }

        /// <summary>
        /// Weekly series with an interval above 1 count weeks from this day.
        /// </summary>
        public DayOfWeek FirstDayOfWeek { get; set; }

        /// <summary>
        /// Takes the exception if it belongs to this series and ignores it otherwise.
        /// </summary>
        public void AddRecurexSilent(RecurEx ex)
        {
            if (ex.MasterId == Id)
                exceptions[ex.Original] = ex;
        }

        /// <summary>
        /// The occurrences that start before end, deleted ones left out.
        /// </summary>
        public IEnumerable<Occurrence> Occurrences(DateTime end)
        {
            // a modified occurrence may have been moved here from a later original start
            DateTime last = end;
            foreach (RecurEx ex in exceptions.Values)
                if (ex.Type == RecurType.Modified && ex.Original >= last)
                    last = ex.Original.AddTicks(1);

            int count = 0;
            foreach (DateTime s in Starts())
            {
                if (s >= last || s.Date > rule.until.Date || ++count > rule.times)
                    yield break;
                RecurEx ex;
                if (!exceptions.TryGetValue(s, out ex))
                {
                    if (s < end)
                        yield return new Occurrence(s, s + (End - Start), null, false, null);
                }
                else if (ex.Type == RecurType.Modified && ex.Start < end)
                    yield return new Occurrence(ex.Start, ex.End, ex.Id, true, ex.Tag);
            }
        }

        private IEnumerable<DateTime> Starts()
        {
            DateTime week = Week.FirstDayOfWeek(Start.Date, FirstDayOfWeek) + Start.TimeOfDay;
            for (int i = 0; ; i += rule.interval)
            {
                switch (rule.period)
                {
                    case "daily":
                        yield return Start.AddDays(i);
                        break;
                    case "weekly":
                        for (DateTime s = week.AddDays(7*i); s < week.AddDays(7*i + 7); s = s.AddDays(1))
                            if (s >= Start && (rule.days.Length == 0 ? s.DayOfWeek == Start.DayOfWeek : Array.IndexOf(rule.days, s.DayOfWeek) >= 0))
                                yield return s;
                        break;
                    case "monthly":
                        yield return Start.AddMonths(i);
                        break;
                    case "yearly":
                        yield return Start.AddYears(i);
                        break;
                }
            }
        }
    }
}
