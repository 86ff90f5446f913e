using System;

namespace DayPilot.Web.Ui
{
    /// <summary>
    /// A column of the resources view. Columns with children make a header row above their
    /// children; the columns without children (leaves) get the cells and the events.
    /// </summary>
    [Serializable]
    public class Column
    {
        private ColumnCollection children = new ColumnCollection();

        public Column()
        {
        }

        public Column(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public ColumnCollection Children
        {
            get { return children; }
        }

        /// <summary>
        /// The day shown in this column. DateTime.MinValue (not set) means the calendar's StartDate.
        /// </summary>
        public DateTime Date { get; set; }

        public string Name { get; set; }

        public string ToolTip { get; set; }

        /// <summary>
        /// Events whose ResourceId equals this value are shown in this column.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Number of leaf columns under this column, counting this column as the first of levels
        /// levels. A column without children (or at the last level) counts as 1.
        /// </summary>
        internal int getChildrenCount(int levels)
        {
            if (levels <= 1 || children.Count == 0)
                return 1;

            int count = 0;
            foreach (Column c in children)
            {
                count += c.getChildrenCount(levels - 1);
            }
            return count;
        }
    }
}
