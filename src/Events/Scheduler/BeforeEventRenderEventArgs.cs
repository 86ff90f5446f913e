using System;
using DayPilot.Web.Ui.Data;

namespace DayPilot.Web.Ui.Events.Scheduler
{
    /// <summary>
    /// Data handed to the render hook for one event. The identity and timing fields are filled from
    /// the event at construction and can only be changed inside this assembly. The display fields
    /// start at their type defaults for the handler to set.
    /// </summary>
    public class BeforeEventRenderEventArgs : EventArgs
    {
        internal EventPart part;

        internal BeforeEventRenderEventArgs(DayPilot.Web.Ui.Data.Event e, string[] tagFields,  string[] serverTagFields)
        {
            // Areas is created here and has a private setter, so it is never null after
            // construction.
            Areas = new AreaCollection();
            StaticBubbleHTML = null;

            // data.Value is the only field which can't be modified and has any effect
            // therefore we should assign it at the construction time and avoid colisions with DataFieldMapping, etc.
            Value = e.Value;
            // Tag and ServerTag each pair their given field names with the event's matching tag
            // values, and the two sets are kept separate.
            Tag = new TagCollection(tagFields, e.Tags);
            ServerTag = new TagCollection(serverTagFields, e.ServerTags);
            Start = e.Start;
            End = e.End;
            Text = e.Text;
            ResourceId = e.ResourceId;
            RecurrentMasterId = e.RecurrentMasterId;
            // DataItem wraps the event's source object.
            DataItem = new DataItemWrapper(e.Source);
        }

        public AreaCollection Areas
        {
            get;
            private set;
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
        /// Background image repeat mode (Default, Horizontal, Vertical)
        /// </summary>
        public String BackgroundRepeat { get; set; }

        /// <summary>
        /// Border color of the event
        /// </summary>
        public String BorderColor { get; set; }

        /// <summary>
        /// Obsolete alias that returns ResourceId.
        /// </summary>
        [System.Obsolete("Please use ResourceId instead.")]
        public string ColumnId
        {
            get { return this.ResourceId; }
        }

        public String ContextMenuClientName { get; set; }

        public String CssClass { get; set; }

        public DataItemWrapper DataItem { get; private set; }

        public String DurationBarColor { get; set; }

        public String DurationBarImageUrl { get; set; }

        public bool DurationBarVisible { get; set; }
        
        /// <summary>
        /// Gets the end date and time of the event
        /// Read-only property is the value is set from ResourceEventPart
        /// </summary>
        public DateTime End { get; internal set; }

        public bool EventClickEnabled { get; set; }

        public bool EventDeleteEnabled { get; set; }

        public bool EventDoubleClickEnabled { get; set; }

        public bool EventMoveEnabled { get; set; }

        public bool EventMoveHorizontalEnabled { get; set; }

        public bool EventMoveVerticalEnabled { get; set; }

	    public bool EventResizeEnabled { get; set; }

        public bool EventRightClickEnabled { get; set; }

        /// <summary>
        /// Font color of the event
        /// </summary>
        public String FontColor { get; set; }

        /// <summary>
        /// Overrides the HTML which is displayed inside the event
        /// </summary>
        public String InnerHTML { get; set; }

        /// <summary>
        /// The percentage complete shown as a line at the bottom part of the event
        /// </summary>
        public int PercentComplete { get; set; }

        /// <summary>
        /// Returns true if the event is managed by a recurring event.
        /// </summary>
        public bool Recurrent
        {
            // An event counts as recurrent whenever it has a master id, whatever its own Value is.
            get { return RecurrentMasterId != null; }
        }

        /// <summary>
        /// Returns true if the event is a recurrence exception.
        /// </summary>
        public bool RecurrentException
        {
            // A recurrence exception is a recurrent event that also has its own Value.
            get { return Recurrent && this.Value != null; }
        }


        /// <summary>
        /// If the events is managed by a recurring event (see Recurrent property), this property
        /// will return the ID (client-side) of the recurring event which manages it.
        /// Otherwise it is null.
        /// </summary>
        public string RecurrentMasterId
        {
            get; private set;
        }

        /// <summary>
        /// Gets the ID of parent resource
        /// Read-only property is the value is set from ResourceEventPart
        /// </summary>
        public string ResourceId { get; internal set; }

        public TagCollection ServerTag { get; internal set; }

        /// <summary>
        /// Gets the start date and time of the event
        /// Read-only property is the value is set from ResourceEventPart
        /// </summary>
        public DateTime Start { get; internal set; }

        /// <summary>
        /// Set HTML for event bubble, so the server won't have to send another request
        /// if the event bubble PreventCache parameter is set to False.
        /// </summary>
        public string StaticBubbleHTML { get; set; }

        /// <summary>
        /// Gets a Tag object with tag fields from data source
        /// </summary>
        public TagCollection Tag { get; internal set; }

        /// <summary>
        /// Gets the name of the event
        /// Read-only property is the value is set from ResourceEventPart
        /// </summary>
        public String Text { get; internal set; }

        /// <summary>
        /// Tooltip for the event (the tootip for the event bubble will default to this one)
        /// </summary>
        public String ToolTip { get; set; }

        /// <summary>
        /// Gets the unique ID of the event
        /// Read-only property is the value is set from ResourceEventPart
        /// </summary>
        public String Value { get; internal set; }

    }
}
