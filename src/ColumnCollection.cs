using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using DayPilot.Web.Ui.Serialization;

namespace DayPilot.Web.Ui
{
    /// <summary>
    /// A tree of columns. Levels are numbered from 1 (the top row of the header).
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ColumnCollectionConverter))]
    public class ColumnCollection : CollectionBase
    {
        /// <summary>
        /// Set by the calendar in design mode; the converter then shows "(Collection)".
        /// </summary>
        internal bool designMode;

        public void Add(Column column)
        {
            List.Add(column);
        }

        /// <summary>
        /// Number of header cells at the given level.
        /// </summary>
        public int GetColumnCount(int level)
        {
            return GetColumns(level, false).Count;
        }

        /// <summary>
        /// The columns at the given level, in order. With includeLeaves, a column without children
        /// above that level stands in for its missing descendants.
        /// </summary>
        public List<Column> GetColumns(int level, bool includeLeaves)
        {
            List<Column> result = new List<Column>();
            foreach (Column c in List)
            {
                if (level <= 1)
                    result.Add(c);
                else if (c.Children.Count > 0)
                    result.AddRange(c.Children.GetColumns(level - 1, includeLeaves));
                else if (includeLeaves)
                    result.Add(c);
            }
            return result;
        }
    }
}
