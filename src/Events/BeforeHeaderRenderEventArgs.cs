/*
 * Carries one header cell to a render handler: the date, name, value and corner flag are set only
 * inside the assembly, while the handler may set the color, HTML, tooltip and context menu name
 * and add areas.
 */
using System;
using DayPilot.Web.Ui.Data;

namespace DayPilot.Web.Ui.Events
{
    public class BeforeHeaderRenderEventArgs : EventArgs
    {
        internal BeforeHeaderRenderEventArgs()
        {
            // Areas starts as an empty collection, so a handler can add to it without a null
            // check.
            Areas = new AreaCollection();
        }

        public AreaCollection Areas { get; private set; }

        public String BackgroundColor
        {
            get;
            set;
        }

        public String ContextMenuClientName
        {
            get;
            set;
        }

        public DateTime Date { get; internal set; }

        public String InnerHTML
        {
            get;
            set;
        }

        public Boolean IsCorner { get; internal set; }

        public String Name { get; internal set; }

        public String ToolTip
        {
            get;
            set;
        }

        public String Value { get; internal set; }
    }
}
