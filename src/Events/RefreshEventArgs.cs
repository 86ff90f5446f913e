/*
 * Carries the new start date and day count requested by a refresh, parsed either from URL-encoded
 * string arguments or from JSON parameters. Days stays -1 when the array form receives no count.
 */
using System;
using System.Globalization;
using DayPilot.Json;
using DayPilot.Utils;

namespace DayPilot.Web.Ui.Events
{
    public class RefreshEventArgs : DayPilotEventArgs
    {
        private readonly int days;
        private readonly DateTime startDate;

        internal RefreshEventArgs(string[] arguments)
        {
            // These defaults mark absent values: MinValue for the date and -1 for days.
            startDate = DateTime.MinValue;
            days = -1;

            if (arguments.Length < 1)
                throw new ArgumentException("Expected at least 1 parameter (supplied " + arguments.Length + ").");

            String newDate = Encoder.UrlDecode(arguments[0]);

            CultureInfo cultureInfo = new CultureInfo("en-US");

            // Under en-US rules the date must match the sortable pattern yyyy-MM-ddTHH:mm:ss
            // exactly, or ParseExact throws a FormatException.
            startDate = DateTime.ParseExact(newDate, cultureInfo.DateTimeFormat.SortableDateTimePattern,
                                            cultureInfo.DateTimeFormat);

            // The second and third arguments are optional: the second is parsed as the day count,
            // and the third becomes Data as a decoded string.
            if (arguments.Length >= 2)
            {
                days = Int32.Parse(Encoder.UrlDecode(arguments[1]));
            }

            if (arguments.Length >= 3)
            {
                Data = Encoder.UrlDecode(arguments[2]);
            }
        }

        internal RefreshEventArgs(JsonData parameters, JsonData data)
        {
            // The defaults are overwritten at once, since this form reads both "newDate" and
            // "days" from the parameters.
            startDate = DateTime.MinValue;
            days = -1;
            Data = data;
            startDate = (DateTime) parameters["newDate"];
            days = (int) parameters["days"];
        }



        public int Days
        {
            get { return days; }
        }

        public DateTime StartDate
        {
            get { return startDate; }
        }
    }
}
