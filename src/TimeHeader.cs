using System.ComponentModel;
using DayPilot.Web.Ui.Enums;

namespace DayPilot.Web.Ui
{
    /// <summary>
    /// One group row of a DayPilotScheduler time header, declared in markup inside the TimeHeaders
    /// tag. Rows are shown top to bottom in the order they are declared.
    /// </summary>
    public class TimeHeader
    {
        [DefaultValue(GroupByEnum.Hour)]
        [Description("The unit one group cell of this row spans.")]
        public GroupByEnum GroupBy { get; set; }
    }
}
