namespace DayPilot.Web.Ui.Events.Calendar {
    /// <summary>
    /// Triggered for every day (row). Use it to change rendering parameters.
    /// </summary>
    public delegate void BeforeTimeHeaderRenderEventHandler(BeforeTimeHeaderRenderEventArgs ea);

    /// <summary>
    /// Unlike the calendar BeforeTimeHeaderRenderEventHandler and BeforeEventRecurrenceHandler,
    /// this delegate takes a sender.
    /// </summary>
    public delegate void BeforeEventRenderEventHandler(object sender, BeforeEventRenderEventArgs e);

    /// <summary>
    /// There is no sender parameter, so the handler cannot tell which control raised it from the
    /// arguments alone.
    /// </summary>
    public delegate void BeforeEventRecurrenceHandler(BeforeEventRecurrenceEventArgs ea);
}
