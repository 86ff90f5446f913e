/*
 * Splits one sort item into a field name and a direction, using a trailing " asc" or " desc"
 * matched without regard to case.
 */
using System;

namespace DayPilot.Web.Ui.Data
{
    internal class SortExpressionField
    {
        private string direction = "asc";
        private string name;

        /// <summary>
        /// Null or empty text throws ArgumentException. Otherwise the text is trimmed, so " Start
        /// DESC" gives the name "Start" and the direction "desc". The suffix needs a leading space,
        /// so a bare "desc" becomes a field named "desc" sorted ascending.
        /// </summary>
        internal SortExpressionField(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                throw new ArgumentException("Sort expression field can't be parsed (is null or empty).");
            }
            string trimmed = text.Trim();
            if (trimmed.ToLower().EndsWith(" asc"))
            {
                direction = "asc";
                name = trimmed.Substring(0, trimmed.Length - 4);
            }
            else if (trimmed.ToLower().EndsWith(" desc"))
            {
                direction = "desc";
                name = trimmed.Substring(0, trimmed.Length - 5);
            }
            else
            {
                direction = "asc"; // default
                name = trimmed;
            }
        }

        internal string Direction
        {
            get { return direction; }
        }

        internal string Name
        {
            get { return name; }
        }
    }
}
