/*
 * Corner shape and view span choices, defaulting to Regular and Month.
 */
namespace DayPilot.Web.Ui.Enums.Month
{
    public enum CornerShape
    {
        Regular,
        Rounded
    }

    public enum ViewTypeEnum
    {
        Month,
        Weeks
    }
}
