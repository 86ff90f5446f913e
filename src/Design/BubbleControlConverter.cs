using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;

namespace DayPilot.Web.Ui.Design
{
    public class BubbleControlConverter : ControlIDConverter
    {
        /// <summary>
        /// Limits the design-time control list to DayPilotBubble.
        /// </summary>
        protected override bool FilterControl(Control control)
        {
            return control is DayPilotBubble;
        }
    }
}
