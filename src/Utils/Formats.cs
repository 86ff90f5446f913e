using System;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Web.UI;
using DayPilot.Web.Ui.Enums;

namespace DayPilot.Utils
{
    public class Year
    {
        public static string GetMonthName(int month)
        {
            return Thread.CurrentThread.CurrentCulture.DateTimeFormat.GetMonthName(month);
        }
    }

    public class Hour
    {
        /// <summary>
        /// Auto resolves from the current culture's short time pattern.
        /// </summary>
        public static TimeFormat DetectTimeFormat(TimeFormat format)
        {
            if (format != TimeFormat.Auto)
                return format;
            return Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortTimePattern.Contains("H") ? TimeFormat.Clock24Hours : TimeFormat.Clock12Hours;
        }
    }

    public class TimeFormatter
    {
        /// <summary>
        /// The hour as {0} and AM/PM as {1} of format (12-hour clock), or the hour alone (24-hour clock).
        /// </summary>
        public static string GetHour(DateTime time, TimeFormat format, string pattern)
        {
            if (Hour.DetectTimeFormat(format) == TimeFormat.Clock24Hours)
                return time.Hour.ToString();
            int hour = time.Hour % 12 == 0 ? 12 : time.Hour % 12;
            return String.Format(pattern, hour, time.Hour < 12 ? "AM" : "PM");
        }

        public static string GetHourMinutes(DateTime time, TimeFormat format)
        {
            if (Hour.DetectTimeFormat(format) == TimeFormat.Clock24Hours)
                return time.ToString("H:mm", CultureInfo.InvariantCulture);
            return time.ToString("h:mm tt", CultureInfo.InvariantCulture);
        }
    }

    public class JsDate
    {
        /// <summary>
        /// The sortable form that the browser scripts read, e.g. "2024-03-01T09:30:00".
        /// </summary>
        public static string FormatDateTime(DateTime date)
        {
            return date.ToString("s");
        }
    }

    public class FontSizeParser
    {
        /// <summary>
        /// Parses sizes such as "10pt" or "11px"; a plain number counts as points.
        /// </summary>
        public static Font Parse(string family, string size)
        {
            string s = size.Trim().ToLowerInvariant();
            GraphicsUnit unit = GraphicsUnit.Point;
            if (s.EndsWith("px"))
                unit = GraphicsUnit.Pixel;
            float value = Single.Parse(s.TrimEnd('p', 't', 'x'), CultureInfo.InvariantCulture);
            return new Font(family, value, unit);
        }
    }

    public class ViewStateHelper
    {
        public static System.Collections.Hashtable ToHashtable(StateBag viewState)
        {
            System.Collections.Hashtable result = new System.Collections.Hashtable();
            foreach (string key in viewState.Keys)
            {
                result[key] = viewState[key];
            }
            return result;
        }
    }
}
