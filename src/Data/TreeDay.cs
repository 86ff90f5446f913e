/*
 * A Day row that also holds tree state: child entries, expanded, hidden and loaded flags, an index
 * and a level.
 */
using System;
using System.Collections.Generic;

namespace DayPilot.Web.Ui.Data
{
    internal class TreeDay : Day
    {
        /// <summary>
        /// Child entries stored as int values; the list starts empty.
        /// </summary>
        internal List<int> children;

        internal bool expanded;
        internal bool hidden;
        internal int index;
        internal int level;
        internal bool loaded;

        /// <summary>
        /// Copies a plain Day's values into a tree row that starts out expanded and loaded.
        /// </summary>
        internal TreeDay(Day d)
            : base(d.Start, d.end, d.Name, d.Value, d.cellDuration, d.ToolTip, d.SortDirections)
        {
            children = new List<int>();
            expanded = true;
            loaded = true;

        }

        internal TreeDay(Resource resource, DateTime startDate, DateTime endDate, int cellDuration, string[] sortDirections)
            : base(startDate, endDate, resource.Name, resource.Value, cellDuration, resource.ToolTip, sortDirections)
        {
            children = new List<int>();
            expanded = true;
            loaded = true;

            // This replaces the default expanded value set a few lines above with the resource's
            // own Expanded setting.
            this.expanded = resource.Expanded;
        }
    }
}
