namespace DayPilot.Web.Ui.Events.Scheduler
{
    #region Events

    /// <summary>
    /// Header click and header menu click have separate delegates, so each must be wired on its
    /// own.
    /// </summary>
    public delegate void ResourceHeaderClickEventHandler(object sender, ResourceHeaderClickEventArgs e);

    public delegate void ResourceHeaderMenuClickEventHandler(object sender, ResourceHeaderMenuClickEventArgs e);

    /// <summary>
    /// Expand and collapse have separate delegates and handling enums, so enabling one does not
    /// enable the other.
    /// </summary>
    public delegate void ResourceExpandEventHandler(object sender, ResourceExpandEventArgs e);

    public delegate void ResourceCollapseEventHandler(object sender, ResourceCollapseEventArgs e);

    /// <summary>
    /// Event triggered when a time header is clicked by the user.
    /// </summary>
    public delegate void TimeHeaderClickEventHandler(object sender, TimeHeaderClickEventArgs e);

    /// <summary>
    /// Event triggered when executing a notify command.
    /// </summary>
    public delegate void NotifyEventHandler(object sender, NotifyEventArgs e);

    /// <summary>
    /// Event handler for before event render event.
    /// </summary>
    public delegate void BeforeEventRenderEventHandler(object sender, BeforeEventRenderEventArgs e);

    /// <summary>
    /// Event handler for before event recurrence calculation.
    /// </summary>
    public delegate void BeforeEventRecurrenceHandler(BeforeEventRecurrenceEventArgs ea);

    /// <summary>
    /// Event handler for the 'event added' event.
    /// </summary>
    public delegate void EventAddEventHandler(object sender, EventAddEventArgs e);

    /// <summary>
    /// Event handler for the 'event deleted' event.
    /// </summary>
    public delegate void EventRemoveEventHandler(object sender, EventRemoveEventArgs e);

    /// <summary>
    /// Event handler for the 'event updated' event.
    /// </summary>
    public delegate void EventUpdateEventHandler(object sender, EventUpdateEventArgs e);
    #endregion
 

}
