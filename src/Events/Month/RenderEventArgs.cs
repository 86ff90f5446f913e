using System;
using DayPilot.Web.Ui.Data;

namespace DayPilot.Web.Ui.Events.Month
{
    /// <summary>
    /// One day cell of the month before it is rendered; the handler may change the looks.
    /// </summary>
    public class BeforeCellRenderEventArgs : EventArgs
    {
        public DateTime Start { get; internal set; }
        public DateTime End { get; internal set; }
        public bool IsBusiness { get; set; }
        public string BackgroundColor { get; set; }
        public string BackgroundImage { get; set; }
        public string BackgroundRepeat { get; set; }
        public string CssClass { get; set; }
        public string HeaderBackColor { get; set; }
        public string HeaderHTML { get; set; }
        public string InnerHTML { get; set; }
    }

    /// <summary>
    /// One event of the month before it is rendered. Value, times, text and tags come from the
    /// event; InnerHTML starts as the text.
    /// </summary>
    public class BeforeEventRenderEventArgs : EventArgs
    {
        internal BeforeEventRenderEventArgs(Event e, string[] tagFields, string[] serverTagFields)
        {
            Areas = new AreaCollection();
            Value = e.Value;
            Start = e.Start;
            End = e.End;
            Text = e.Text;
            InnerHTML = e.Text;
            Tag = new TagCollection(tagFields, e.Tags);
            ServerTag = new TagCollection(serverTagFields, e.ServerTags);
        }

        public AreaCollection Areas { get; private set; }
        public string BackgroundColor { get; set; }
        public string ContextMenuClientName { get; set; }
        public DateTime End { get; private set; }
        public string InnerHTML { get; set; }
        public TagCollection ServerTag { get; private set; }
        public DateTime Start { get; private set; }
        public string StaticBubbleHTML { get; set; }
        public TagCollection Tag { get; private set; }
        public string Text { get; private set; }
        public string ToolTip { get; set; }
        public string Value { get; private set; }
    }

    /// <summary>
    /// One day-name header of the month before it is rendered.
    /// </summary>
    public class BeforeHeaderRenderEventArgs : EventArgs
    {
        internal DayOfWeek dayOfWeek;

        public DayOfWeek DayOfWeek
        {
            get { return dayOfWeek; }
        }

        public string BackgroundColor { get; set; }
        public string InnerHTML { get; set; }
    }
}
