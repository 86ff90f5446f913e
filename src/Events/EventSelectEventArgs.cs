/*
 * Describes a change in an event's selection: the JSON constructor builds the event info from the
 * "e" parameter and maps the "change" string to an EventSelectChange value.
 */
using System;
using DayPilot.Json;
using DayPilot.Web.Ui.Enums.Calendar;
using DayPilot.Web.Ui.Events.Common;

namespace DayPilot.Web.Ui.Events
{
    public class EventSelectEventArgs : DayPilotEventArgs
    {
        /// <summary>
        /// Leaves Event null and Change at its default value.
        /// </summary>
        internal EventSelectEventArgs()
        {
            
        }

        internal EventSelectEventArgs(JsonData parameters, JsonData data)
        {
            Event = EventInfo.FromJson(parameters["e"]);
            Change = parseChange(parameters["change"]);
            Data = data;
        }

        private EventSelectChange parseChange(JsonData src)
        {
            String serialized = (string) src;
            // Matching ignores case, so "selected" and "Selected" both map to Selected; any string
            // other than the two listed throws.
            switch (serialized.ToUpper())
            {
                case "SELECTED": return EventSelectChange.Selected;
                case "DESELECTED": return EventSelectChange.Deselected;

                default:
                    throw new Exception("Unable to parse EventSelectChange value.");
            }
        }

        public EventSelectChange Change { get; private set; }
        public EventInfo Event { get; private set; }
    }
}
