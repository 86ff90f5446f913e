using System;

namespace DayPilot.Web.Ui.Events.Bubble
{
    /// <summary>
    /// Base of the bubble args. InnerHTML starts empty (null) and is what the bubble sends back.
    /// </summary>
    public class RenderEventArgs : EventArgs
    {
        public string InnerHTML { get; set; }
    }
}
