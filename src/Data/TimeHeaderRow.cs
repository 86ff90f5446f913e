using System.Collections.Generic;
using DayPilot.Json;

namespace DayPilot.Web.Ui.Data
{
    /// <summary>
    /// One row of the scheduler's time header, holding its cells in the order they were added.
    /// </summary>
    internal class TimeHeaderRow
    {
        private readonly List<TimeHeaderCell> _cells = new List<TimeHeaderCell>();

        public void Add(TimeHeaderCell cell)
        {
            _cells.Add(cell);
        }

        /// <summary>
        /// A JSON array with one object per cell; an empty row gives an empty array. Dates are in
        /// the sortable "s" form, e.g. "2024-03-01T09:00:00".
        /// </summary>
        public JsonData ToJson()
        {
            var row = new JsonData();
            row.SetJsonType(JsonType.Array);
            foreach (var cell in _cells)
            {
                var data = new JsonData();
                data["Start"] = cell.Start.ToString("s");
                data["End"] = cell.End.ToString("s");
                data["Left"] = cell.Left;
                data["Width"] = cell.Width;
                data["InnerHTML"] = cell.InnerHtml;
                data["ToolTip"] = cell.ToolTip;
                data["BackColor"] = cell.BackColor;
                row.Add(data);
            }
            return row;
        }
    }
}
