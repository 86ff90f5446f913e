namespace DayPilot.Web.Ui.Enums
{
    /// <summary>
    /// The unit a time header group row spans. None makes one group over the whole visible range.
    /// </summary>
    public enum GroupByEnum
    {
        Hour,
        Day,
        Week,
        Month,
        Year,
        None
    }
}
