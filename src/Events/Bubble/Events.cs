using System;

namespace DayPilot.Web.Ui.Events.Bubble
{
    /// <summary>
    /// Event handler for a bubble rendering event.
    /// </summary>
    public delegate void RenderTimeBubbleHandler(object sender, RenderTimeBubbleEventArgs e);

    /// <summary>
    /// Event handler for a bubble rendering event for an event.
    /// </summary>
    public delegate void RenderEventBubbleHandler(object sender, RenderEventBubbleEventArgs e);

    /// <summary>
    /// Event handler for a bubble rendering event for a cell.
    /// </summary>
    public delegate void RenderCellBubbleHandler(object sender, RenderCellBubbleEventArgs e);

    /// <summary>
    /// Event handler for a bubble rendering event for a resource.
    /// </summary>
    public delegate void RenderResourceBubbleHandler(object sender, RenderResourceBubbleEventArgs e);

    /// <summary>
    /// Event handler for a bubble rendering event (deprecated).
    /// </summary>
    [Obsolete("Use a specific event handler")]
    public delegate void RenderEventHandler(object sender, RenderEventArgs e);

}
