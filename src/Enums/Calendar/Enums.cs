namespace DayPilot.Web.Ui.Enums.Calendar
{
    public enum EventSelectChange
    {
        /// Event has been selected
        Selected,
        /// Event has been deselected
        Deselected
    }

    /// <summary>
    /// This is separate from the scheduler ViewTypeEnum even though both start with Days and
    /// Resources.
    /// </summary>
    public enum ViewTypeEnum
    {
        Days,
        Resources,
        Day,
        Week,
        WorkWeek
    }
}
