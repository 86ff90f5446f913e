/*
 * A design-time ID converter that lists only DayPilotCalendar, DayPilotMonth and DayPilotScheduler
 * controls.
 */
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;

namespace DayPilot.Web.Ui.Design
{
    public class CalendarControlConverter : ControlIDConverter
    {
        protected override bool FilterControl(Control control)
        {
            return control is DayPilotCalendar || control is DayPilotMonth || control is DayPilotScheduler;
        }
    }
}
