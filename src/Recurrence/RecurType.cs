/*
 * Assembly-internal enum; Deleted is value 0 and the default.
 */
namespace DayPilot.Web.Ui.Recurrence
{
    enum RecurType { 
        Deleted,
        Modified,
        Event,
        None
    }
}
