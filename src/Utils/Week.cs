using System;
using System.Threading;

namespace DayPilot.Utils
{
    public class Week
    {
        /// <summary>
        /// The day (at 00:00) on which the week that holds the given day starts.
        /// </summary>
        public static DateTime FirstDayOfWeek(DateTime day, DayOfWeek weekStart)
        {
            int diff = ((int) day.DayOfWeek - (int) weekStart + 7) % 7;
            return day.Date.AddDays(-diff);
        }

        /// <summary>
        /// Uses the first day of week of the current culture.
        /// </summary>
        public static DateTime FirstDayOfWeek(DateTime day)
        {
            return FirstDayOfWeek(day, Thread.CurrentThread.CurrentCulture.DateTimeFormat.FirstDayOfWeek);
        }

        /// <summary>
        /// The Monday of the week (starting on weekStart) that holds the given day.
        /// </summary>
        public static DateTime Monday(DateTime day, DayOfWeek weekStart)
        {
            DateTime first = FirstDayOfWeek(day, weekStart);
            return first.AddDays(((int) DayOfWeek.Monday - (int) first.DayOfWeek + 7) % 7);
        }

        /// <summary>
        /// ISO 8601 week number: weeks start on Monday and week 1 holds the year's first Thursday.
        /// </summary>
        public static int WeekNrISO8601(DateTime date)
        {
            DateTime thursday = Monday(date, DayOfWeek.Monday).AddDays(3);
            return (thursday.DayOfYear - 1) / 7 + 1;
        }
    }
}
