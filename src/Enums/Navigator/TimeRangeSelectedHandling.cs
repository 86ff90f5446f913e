/*
 * Navigator selection modes, separate from the same-named type in Enums.
 */
namespace DayPilot.Web.Ui.Enums.Navigator
{
    public enum TimeRangeSelectedHandling
    {
        JavaScript,
        PostBack,
        None,
        Bind
    }
}
