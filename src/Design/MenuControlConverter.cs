using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;

namespace DayPilot.Web.Ui.Design
{
    public class MenuControlConverter : ControlIDConverter
    {
        /// <summary>
        /// Limits the design-time control list to DayPilotMenu.
        /// </summary>
        protected override bool FilterControl(Control control)
        {
            return control is DayPilotMenu;
        }
    }
}
