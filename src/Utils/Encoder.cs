/*
 * Turns lists of values into one URL-encoded string and back. The converters nest these strings:
 * an inner list is encoded again as one item of an outer list, which keeps its '&' separators
 * apart as %26.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Web;

namespace DayPilot.Utils
{
    /// <summary>
    /// URL encoding of value lists: items joined by '&amp;', each URL-encoded, dates in the sortable "s" form.
    /// </summary>
    public class Encoder
    {
        public static string UrlDecode(string str)
        {
            return HttpUtility.UrlDecode(str);
        }

        public static DateTime UrlDecodeDateTime(string str)
        {
            // Throws a FormatException unless the decoded text matches the "s" pattern exactly.
            return DateTime.ParseExact(UrlDecode(str), "s", CultureInfo.InvariantCulture);
        }

        public static string UrlEncode(ArrayList list)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < list.Count; i++)
            {
                if (i > 0)
                    sb.Append('&');
                object item = list[i];
                // A null item becomes empty text, so it decodes as an empty string.
                string text = item is DateTime ? ((DateTime) item).ToString("s") : Convert.ToString(item, CultureInfo.InvariantCulture);
                sb.Append(HttpUtility.UrlEncode(text));
            }
            return sb.ToString();
        }
    }
}
