/*
 * Read-only view of one event parsed from the client's JSON using the same keys as EventInfo; it
 * can be created only through FromJson.
 */
using System;
using DayPilot.Json;

namespace DayPilot.Web.Ui.Events {
    public class EventData {

        private EventData(JsonData data) {
            Value = (string) data["value"];
            Start = (DateTime)data["start"];
            End = (DateTime) data["end"];
            Text = (string) data["text"];
            Resource = (string) data["resource"];
            IsAllDay = Convert.ToBoolean((int) data["isAllDay"]);
            Tag = new TagCollection(data["tag"]);
            RecurrentMasterId = (string) data["recurrentMasterId"];
        }

        public static EventData FromJson(JsonData data) {
            return new EventData(data);
        }

        public DateTime End { get; private set; }
        public bool IsAllDay { get; private set; }
        /// <summary>
        /// True whenever a master ID was sent, whatever the Value.
        /// </summary>
        public bool Recurrent {
            get { return RecurrentMasterId != null; }
        }
        /// <summary>
        /// Needs both a master ID and a Value: master ID "m1" with Value "e7" gives true, while
        /// "m1" with a null Value gives false.
        /// </summary>
        public bool RecurrentException {
            get { return Recurrent && Value != null; }
        }
        public string RecurrentMasterId { get; private set; }
        public string Resource { get; private set; }
        public DateTime Start { get; private set; }
        public TagCollection Tag { get; private set; }
        public string Text { get; private set; }
        public string Value { get; private set; }
    }
}
