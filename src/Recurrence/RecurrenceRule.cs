using System;

namespace DayPilot.Web.Ui.Recurrence
{
    /// <summary>
    /// A repeat rule that a BeforeEventRecurrence handler assigns to args.Rule, e.g.
    /// RecurrenceRule.Weekly(2, DayOfWeek.Monday, DayOfWeek.Friday).Times(10). The series runs
    /// without end unless Times or Until is called.
    /// </summary>
    public class RecurrenceRule
    {
        internal readonly string period;
        internal readonly int interval;
        internal readonly DayOfWeek[] days;
        internal int times = Int32.MaxValue;
        internal DateTime until = DateTime.MaxValue;

        private RecurrenceRule(string period, int every, DayOfWeek[] days)
        {
            // a step of zero would never reach the end of the range
            if (every < 1)
                throw new ArgumentOutOfRangeException("every", every, "The interval must be 1 or more.");
            this.period = period;
            interval = every;
            this.days = days;
        }

        /// <summary>
        /// Every N days.
        /// </summary>
        public static RecurrenceRule Daily(int every)
        {
            return new RecurrenceRule("daily", every, null);
        }

        /// <summary>
        /// On the given days of every Nth week (the day of the start when none is given).
        /// </summary>
        public static RecurrenceRule Weekly(int every, params DayOfWeek[] days)
        {
            return new RecurrenceRule("weekly", every, days);
        }

        /// <summary>
        /// Every N months on the day of the month of the start (the last day in shorter months).
        /// </summary>
        public static RecurrenceRule Monthly(int every)
        {
            return new RecurrenceRule("monthly", every, null);
        }

        /// <summary>
        /// Every N years on the date of the start.
        /// </summary>
        public static RecurrenceRule Yearly(int every)
        {
            return new RecurrenceRule("yearly", every, null);
        }

        /// <summary>
        /// Ends the series after this many occurrences (deleted ones count).
        /// </summary>
        public RecurrenceRule Times(int count)
        {
            times = count;
            return this;
        }

        /// <summary>
        /// Ends the series with the last occurrence starting on this date.
        /// </summary>
        public RecurrenceRule Until(DateTime date)
        {
            until = date;
            return this;
        }
    }
}
