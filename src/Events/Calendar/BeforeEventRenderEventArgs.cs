using System;
using DayPilot.Web.Ui.Data;

namespace DayPilot.Web.Ui.Events.Calendar
{
    /// <summary>
    /// One event of the calendar, handed to BeforeEventRender before it is drawn. The identity and
    /// timing fields come from the event; the display fields are for the handler to set.
    /// </summary>
    public class BeforeEventRenderEventArgs : EventArgs
    {
        internal BeforeEventRenderEventArgs(DayPilot.Web.Ui.Data.Event e, string[] tagFields, string[] serverTagFields)
        {
            Value = e.Value;
            Tag = new TagCollection(tagFields, e.Tags);
            ServerTag = new TagCollection(serverTagFields, e.ServerTags);
            Start = e.Start;
            End = e.End;
            Text = e.Text;
        }

        /// <summary>
        /// Background color of the event
        /// </summary>
        public String BackgroundColor { get; set; }

        /// <summary>
        /// Background image (URL)
        /// </summary>
        public String BackgroundImage { get; set; }

        /// <summary>
        /// Background image repeat mode
        /// </summary>
        public String BackgroundRepeat { get; set; }

        public String ContextMenuClientName { get; set; }

        public String CssClass { get; set; }

        /// <summary>
        /// Color of the duration bar on the left side of the event
        /// </summary>
        public String DurationBarColor { get; set; }

        public String DurationBarImageUrl { get; set; }

        /// <summary>
        /// Gets the end date and time of the event
        /// </summary>
        public DateTime End { get; private set; }

        public bool EventClickEnabled { get; set; }

        public bool EventDeleteEnabled { get; set; }

        public bool EventMoveEnabled { get; set; }

        public bool EventResizeEnabled { get; set; }

        public bool EventRightClickEnabled { get; set; }

        /// <summary>
        /// Overrides the HTML which is displayed inside the event
        /// </summary>
        public String InnerHTML { get; set; }

        /// <summary>
        /// Gets the server tag fields (DataServerTagFields) of the event
        /// </summary>
        public TagCollection ServerTag { get; private set; }

        /// <summary>
        /// Gets the start date and time of the event
        /// </summary>
        public DateTime Start { get; private set; }

        /// <summary>
        /// Gets the tag fields (DataTagFields) of the event
        /// </summary>
        public TagCollection Tag { get; private set; }

        /// <summary>
        /// Gets the name of the event
        /// </summary>
        public String Text { get; private set; }

        public String ToolTip { get; set; }

        /// <summary>
        /// Gets the unique ID of the event
        /// </summary>
        public String Value { get; private set; }
    }
}
