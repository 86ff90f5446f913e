/*
 * Parses the added event from the "e" parameter and keeps the request data in Data.
 */
using DayPilot.Json;

namespace DayPilot.Web.Ui.Events.Scheduler
{
    public class EventAddEventArgs : DayPilotEventArgs
    {
        public EventAddEventArgs(JsonData parameters, JsonData data)
        {
            Data = data;
            Event = EventData.FromJson(parameters["e"]);
        }
        public EventData Event { get; private set; }
    }
}
