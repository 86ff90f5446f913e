/*
 * Event arguments for a change of the navigator's visible range; they add nothing to
 * DayPilotEventArgs.
 */
namespace DayPilot.Web.Ui.Events.Navigator
{
    public class VisibleRangeChangedEventArgs : DayPilotEventArgs
    { }
}
