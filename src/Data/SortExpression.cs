/*
 * Parses a comma-separated sort string such as "Name desc, Start" into an ordered list of fields.
 * It exposes their names and lower-case directions as two parallel arrays.
 */
using System.Collections.Generic;

namespace DayPilot.Web.Ui.Data
{
    internal class SortExpression
    {
        /// <summary>
        /// Fields keep the order they had in the string, so Fields[i] pairs with Directions[i].
        /// </summary>
        private List<SortExpressionField> fields = new List<SortExpressionField>();

        internal void Add(string field)
        {
            fields.Add(new SortExpressionField(field));
        }

        /// <summary>
        /// Returns true when Parse does not throw. An empty item, as in "a,,b", makes
        /// SortExpressionField throw, so the result is false.
        /// </summary>
        internal static bool IsValid(string sort)
        {
            try
            {
                Parse(sort);
            }
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A null or empty string gives an expression with no fields rather than an error.
        /// </summary>
        internal static SortExpression Parse(string sort)
        {
            SortExpression result = new SortExpression();
            if (!string.IsNullOrEmpty(sort))
                foreach (string item in sort.Split(','))
                {
                    result.Add(item);
                }
            return result;
        }

        internal string[] Directions
        {
            get
            {
                var results = new List<string>();
                foreach (var field in fields)
                {
                    results.Add(field.Direction.ToLower());
                }
                return results.ToArray();
            }
        }


        internal string[] Fields
        {
            get
            {
                var results = new List<string>();
                foreach (var field in fields)
                {
                    results.Add(field.Name);
                }
                return results.ToArray();
            }
        }
    }
}
