namespace DayPilot.Web.Ui.Events.Navigator
{
    /// <summary>
    /// Fired when the visible range changes. Not raised when CellWidth is changed.
    /// </summary>
    public delegate void VisibleRangeChangedEventHandler(object sender, VisibleRangeChangedEventArgs e);

    /// <summary>
    /// Event occurs before creating a main calendar cell.
    /// </summary>
    public delegate void BeforeCellRenderEventHandler(object sender, BeforeCellRenderEventArgs e);

    /// <summary>
    /// The signature has no sender, the same as the month, calendar and scheduler recurrence
    /// delegates, but each is its own type and they do not convert into one another.
    /// </summary>
    public delegate void BeforeEventRecurrenceHandler(BeforeEventRecurrenceEventArgs ea);
}
