/*
 * Turns the recurrence string of one data item into one of three kinds: an ordinary event, a
 * series master built from a RecurrenceRule, or an exception that points at one occurrence of a
 * master. Parse is the single entry point, and RecurEvent and RecurEx reuse the shared Type, Id,
 * Start, End and Tag through the protected constructor. Malformed input comes out as a
 * FormatException that wraps the underlying error.
 */
using System;
using System.Globalization;

namespace DayPilot.Web.Ui.Recurrence
{
    /// <summary>
    /// What the recurrence string of one data item makes of it: an ordinary event (None), the master
    /// of a series (a RecurEvent) or an exception to one occurrence of a series (a RecurEx).
    /// </summary>
    internal class RecurInfo
    {
        protected RecurInfo(RecurType type, string id, DateTime start, DateTime end, object tag)
        {
            Type = type;
            Id = id;
            Start = start;
            End = end;
            Tag = tag;
        }

        internal RecurType Type { get; private set; }
        internal string Id { get; private set; }
        internal DateTime Start { get; private set; }
        internal DateTime End { get; private set; }
        public object Tag { get; private set; }

        /// <summary>
        /// Reads "daily|weekly|monthly|yearly N [Day,Day (weekly only)] [times N|until yyyy-MM-dd]"
        /// or "deleted|modified yyyy-MM-ddTHH:mm:ss masterId"; an empty string is an ordinary event.
        /// </summary>
        public static RecurInfo Parse(string s, string id, DateTime start, DateTime end, object tag)
        {
            if (String.IsNullOrEmpty(s))
            {
                return new RecurInfo(RecurType.None, id, start, end, tag);
            }
            try
            {
                string[] w = s.Split(' ');
                RecurrenceRule rule;
                // next is the index of the first word after the rule head; weekly reads one more
                // word for its days, which moves it to 3, so "weekly 2" with no days fails.
                int next = 2;
                switch (w[0])
                {
                    case "deleted":
                    case "modified":
                        // Splitting into at most three parts keeps any spaces inside the master
                        // id; the original start must be in sortable form, e.g.
                        // 2024-03-01T09:30:00.
                        return new RecurEx(w[0] == "deleted" ? RecurType.Deleted : RecurType.Modified, s.Split(new[] {' '}, 3)[2], DateTime.ParseExact(w[1], "s", CultureInfo.InvariantCulture), id, start, end, tag);
                    case "daily":
                        rule = RecurrenceRule.Daily(Int32.Parse(w[1]));
                        break;
                    case "weekly":
                        rule = RecurrenceRule.Weekly(Int32.Parse(w[1]), Array.ConvertAll(w[next++].Split(','), d => (DayOfWeek) Enum.Parse(typeof (DayOfWeek), d)));
                        break;
                    case "monthly":
                        rule = RecurrenceRule.Monthly(Int32.Parse(w[1]));
                        break;
                    case "yearly":
                        rule = RecurrenceRule.Yearly(Int32.Parse(w[1]));
                        break;
                    default:
                        throw new FormatException();
                }
                // The tail must be empty or exactly two words: "weekly 2 Monday,Friday times 10"
                // has five words and next is 3, so Times(10) applies.
                if (w.Length == next + 2 && w[next] == "times")
                    rule.Times(Int32.Parse(w[next + 1]));
                else if (w.Length == next + 2 && w[next] == "until")
                    rule.Until(DateTime.ParseExact(w[next + 1], "yyyy-MM-dd", CultureInfo.InvariantCulture));
                else if (w.Length != next)
                    throw new FormatException();
                return RecurEvent.FromRule(rule, start, end, id, tag);
            }
            catch (Exception e)
            {
                // This also wraps the FormatExceptions thrown above and the interval check of
                // RecurrenceRule.
                throw new FormatException(String.Format("Unable to parse '{0}' as a recurrence string.", s), e);
            }
        }
    }
}
