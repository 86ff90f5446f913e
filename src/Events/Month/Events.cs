namespace DayPilot.Web.Ui.Events.Month {
    /// <summary>
    /// Event header click event handler.
    /// </summary>
    public delegate void HeaderClickEventHandler(object sender, HeaderClickEventArgs ea);

    /// <summary>
    /// Beforerecurrencehandler event handler.
    /// </summary>
    public delegate void BeforeEventRecurrenceHandler(BeforeEventRecurrenceEventArgs ea);

    /// <summary>
    /// Before cell render event handler.
    /// </summary>
    public delegate void BeforeCellRenderEventHandler(object sender, BeforeCellRenderEventArgs e);

    /// <summary>
    /// Before event render event handler.
    /// </summary>
    public delegate void BeforeEventRenderEventHandler(object sender, BeforeEventRenderEventArgs e);

    /// <summary>
    /// Event handler for before header render event.
    /// </summary>
    public delegate void BeforeHeaderRenderEventHandler(object sender, BeforeHeaderRenderEventArgs e);

    /// <summary>
    /// TimeRangeDoubleClickEventHandler event handler.
    /// </summary>
    public delegate void TimeRangeDoubleClickEventHandler(object sender, TimeRangeDoubleClickEventArgs e);

    /// <summary>
    /// TimeRangeMenuClickEventHandler event handler.
    /// </summary>
    public delegate void TimeRangeMenuClickEventHandler(object sender, TimeRangeMenuClickEventArgs e);
}
