using System;
using DayPilot.Json;

namespace DayPilot.Web.Ui.Events
{
    /// <summary>
    /// Base of the user action args: the data that the page's own script passed along, and whether
    /// the action came by postback or callback.
    /// </summary>
    public class DayPilotEventArgs : EventArgs
    {
        public JsonData Data { get; internal set; }

        public EventSource Source { get; internal set; }
    }

    public class ScrollEventArgs : DayPilotEventArgs
    {
    }

    public class TimeRangeDoubleClickEventArgs : DayPilotEventArgs
    {
    }

    public class TimeRangeMenuClickEventArgs : DayPilotEventArgs
    {
    }

    public class EventEditEventArgs : DayPilotEventArgs
    {
    }
}

namespace DayPilot.Web.Ui.Events.Scheduler
{
    public class TimeHeaderClickEventArgs : DayPilotEventArgs
    {
    }
}
