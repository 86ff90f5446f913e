namespace DayPilot.Web.Ui.Enums
{
    /// <summary>
    /// How the calendar's scrolling area gets its height. Fixed uses Height; Full shows all 24
    /// hours; BusinessHours shows the business hours and scrolls to the rest; BusinessHoursNoScroll
    /// shows only the business hours.
    /// </summary>
    public enum HeightSpecEnum
    {
        Fixed,
        Full,
        BusinessHours,
        BusinessHoursNoScroll
    }

    /// <summary>
    /// How the end of an all-day event is read. DateTime: the end is the exact moment the event
    /// ends, so an event ending at midnight does not cover that day. Date: the end is the last day
    /// the event covers (inclusive).
    /// </summary>
    public enum AllDayEndEnum
    {
        DateTime,
        Date
    }
}
