namespace DayPilot.Web.Ui.Events {
    /// <summary>
    /// Triggered immediately before the postback. Use it to supply the return data with the Data property.
    /// </summary>
    public delegate void RefreshEventHandler(object sender, RefreshEventArgs e);

    /// <summary>
    /// The argument is the base DayPilotEventArgs type, not a select-specific args type.
    /// </summary>
    public delegate void EventSelectEventHandler(object sender, DayPilotEventArgs e);

    /// <summary>
    /// This is separate from the month HeaderClickEventHandler, which has the same name and
    /// signature shape but uses a different args type.
    /// </summary>
    public delegate void HeaderClickEventHandler(object sender, HeaderClickEventArgs e);
       

    /// <summary>
    /// Handlers receive the sender and the scroll args, like the other handlers in this file.
    /// </summary>
    public delegate void ScrollEventHandler(object sender, ScrollEventArgs e);

    /// <summary>
    /// Command event handler.
    /// </summary>
    public delegate void CommandEventHandler(object sender, CommandEventArgs e);

    /// <summary>
    /// TimeRangeDoubleClickEventHandler event handler.
    /// </summary>
    public delegate void TimeRangeDoubleClickEventHandler(object sender, TimeRangeDoubleClickEventArgs e);

    /// <summary>
    /// TimeRangeMenuClickEventHandler event handler.
    /// </summary>
    public delegate void TimeRangeMenuClickEventHandler(object sender, TimeRangeMenuClickEventArgs e);

    /// <summary>
    /// Event click, move, resize and menu handlers all follow the (sender, args) pattern, so one
    /// method can be attached to several of them only if the args types match.
    /// </summary>
    public delegate void EventClickEventHandler(object sender, EventClickEventArgs e);

    /// <summary>
    /// Event right-click event handler.
    /// </summary>
    public delegate void EventRightClickEventHandler(object sender, EventRightClickEventArgs e);

    /// <summary>
    /// TimeRangeSelectedEventHandler event handler.
    /// </summary>
    public delegate void TimeRangeSelectedEventHandler(object sender, TimeRangeSelectedEventArgs e);

    /// <summary>
    /// This is raised for a menu item chosen on an event; TimeRangeMenuClickEventHandler covers
    /// time ranges.
    /// </summary>
    public delegate void EventMenuClickEventHandler(object sender, EventMenuClickEventArgs e);

    /// <summary>
    /// This is separate from EventMoveEventHandler, so handlers must be attached to each event
    /// separately.
    /// </summary>
    public delegate void EventResizeEventHandler(object sender, EventResizeEventArgs e);

    /// <summary>
    /// The args type is specific to moves; a resize handler cannot be attached here.
    /// </summary>
    public delegate void EventMoveEventHandler(object sender, EventMoveEventArgs e);

    /// <summary>
    /// Event edit event handler.
    /// </summary>
    public delegate void EventEditEventHandler(object sender, EventEditEventArgs e);

    /// <summary>
    /// Event delete event handler.
    /// </summary>
    public delegate void EventDeleteEventHandler(object sender, EventDeleteEventArgs e);

    /// <summary>
    /// Event handler for before header render event.
    /// </summary>
    public delegate void BeforeHeaderRenderEventHandler(object sender, BeforeHeaderRenderEventArgs e);

    /// <summary>
    /// This has the same name as the month and navigator BeforeCellRenderEventHandler but is a
    /// distinct delegate type, so the namespace decides which one is bound.
    /// </summary>
    public delegate void BeforeCellRenderEventHandler(object sender, BeforeCellRenderEventArgs e);

    /// <summary>
    /// Before time-header render event handler.
    /// </summary>
    public delegate void BeforeTimeHeaderRenderEventHandler(object sender, BeforeTimeHeaderRenderEventArgs e);

    /// <summary>
    /// Load node event handler.
    /// </summary>
    public delegate void LoadNodeEventHandler(object sender, LoadNodeEventArgs e);

    /// <summary>
    /// PostBack comes first, so a default EventSource reads as PostBack.
    /// </summary>
    public enum EventSource
    {
        /// <summary>
        /// Synchronous postback: Event.Data is unavailable; use Id.
        /// </summary>
        PostBack,
        /// <summary>
        /// Asynchronous callback: Event.Data is available.
        /// </summary>
        Callback,
        /// <summary>
        /// Free callback: Event.Data is available; use e.g. Scheduler.Notify().
        /// </summary>
        Notify // free callback

    }

    /// <summary>
    /// Determines the behavior of the Crosshair feature.
    /// </summary>
    public enum CrosshairType
    {
        /// <summary>
        /// Disabled is first and is therefore the default value.
        /// </summary>
        Disabled,
        Full,
        Header
    }
}
