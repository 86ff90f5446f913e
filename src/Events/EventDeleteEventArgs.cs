/*
 * Copies the event a client asked to delete from a JSON parameter object into read-only fields,
 * which plain getters expose along with flags saying whether the event belongs to a recurrence.
 * The constructor is internal, so only the library builds it, handing over both the parameters and
 * the extra data payload.
 */
using System;
using DayPilot.Json;

namespace DayPilot.Web.Ui.Events
{
    public class EventDeleteEventArgs : DayPilotEventArgs
    {
        private readonly DateTime end;
        private readonly Boolean isAllDay;
        private readonly string recurrentMasterId;
        private readonly string resourceId;
        private readonly DateTime start;
        private readonly TagCollection tag;
        private readonly string text;
        private readonly string val;

        internal EventDeleteEventArgs(JsonData parameters, JsonData data)
        {
            val = (string) parameters["value"];
            start = (DateTime) parameters["start"];
            end = (DateTime) parameters["end"];
            text = (string) parameters["text"];
            resourceId = (string) parameters["resource"];
            // The flag is read as an integer and converted, so 0 gives false and any other number
            // gives true.
            isAllDay = Convert.ToBoolean((int) parameters["isAllDay"]);
            tag = new TagCollection(parameters["tag"]);
            recurrentMasterId = (string) parameters["recurrentMasterId"];

            Data = data;
        }

        public DateTime End
        {
            get { return end; }
        }

        public Boolean IsAllDay
        {
            get { return isAllDay; }
        }

        public Boolean Recurrent
        {
            // Any non-null master id makes the event recurrent, even an empty string.
            get { return recurrentMasterId != null; }
        }

        public Boolean RecurrentException
        {
            // An exception is a recurrent occurrence that also has its own value; e.g. master id
            // "m1" with a null value gives Recurrent true but RecurrentException false.
            get { return Recurrent && Value != null; }
        }

        public string RecurrentMasterId
        {
            get { return recurrentMasterId; }
        }

        public string ResourceId
        {
            get { return resourceId; }
        }

        public DateTime Start
        {
            get { return start; }
        }

        public TagCollection Tag
        {
            get { return tag; }
        }

        public string Text
        {
            get { return text; }
        }

        public string Value
        {
            get { return val; }
        }
    }
}
