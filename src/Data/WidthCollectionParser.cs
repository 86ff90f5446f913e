/*
 * Turns comma-separated integers such as "100, 80,120" into a list, trimming each item before
 * conversion.
 */
using System.Collections.Generic;

namespace DayPilot.Web.Ui.Data
{
    internal class WidthCollectionParser
    {
        /// <summary>
        /// Returns false when Parse throws. That happens for null input or for any item that does
        /// not convert, such as the empty one in "100,,80".
        /// </summary>
        internal static bool IsValid(string commaSeparatedWidths)
        {
            try
            {
                Parse(commaSeparatedWidths);
            }
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }

        internal static List<int> Parse(string commaSeparatedWidths)
        {
            List<int> results = new List<int>();
            foreach (string item in commaSeparatedWidths.Split(','))
            {
                results.Add(System.Convert.ToInt32(item.Trim()));
            }
            return results;
        }
    }
}
