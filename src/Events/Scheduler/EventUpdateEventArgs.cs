/*
 * Holds both versions of a changed event: "oldEvent" becomes Event and "newEvent" becomes New,
 * each parsed separately by EventData.FromJson.
 */
using DayPilot.Json;

namespace DayPilot.Web.Ui.Events.Scheduler
{
    public class EventUpdateEventArgs : DayPilotEventArgs
    {
        public EventUpdateEventArgs(JsonData parameters, JsonData data)
        {
            Data = data;
            Event = EventData.FromJson(parameters["oldEvent"]);
            New = EventData.FromJson(parameters["newEvent"]);
        }

        public EventData Event { get; private set; }
        public EventData New { get; private set; }
    }
}
