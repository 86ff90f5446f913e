/*
 * Holds the event a user right-clicked, read from the JSON parameters into properties with private
 * setters, plus the data payload. It reads the same keys as the delete arguments and derives the
 * recurrence flags the same way.
 */
using System;
using DayPilot.Json;

namespace DayPilot.Web.Ui.Events
{
    public class EventRightClickEventArgs : DayPilotEventArgs
    {
        internal EventRightClickEventArgs(JsonData parameters, JsonData data)
        {
            Value = (string) parameters["value"];
            Start = (DateTime) parameters["start"];
            End = (DateTime) parameters["end"];
            Text = (string) parameters["text"];
            ResourceId = (string) parameters["resource"];
            // isAllDay arrives as an integer; 0 maps to false, any other value to true.
            IsAllDay = Convert.ToBoolean((int) parameters["isAllDay"]);
            RecurrentMasterId = (string) parameters["recurrentMasterId"];
            Tag = new TagCollection(parameters["tag"]);

            Data = data;
        }


        public DateTime End { get; private set; }

        public Boolean IsAllDay { get; private set; }

        public Boolean Recurrent
        {
            // Recurrent depends only on RecurrentMasterId being non-null, so its answer reflects
            // whatever the constructor read from "recurrentMasterId".
            get { return RecurrentMasterId != null; }
        }

        public Boolean RecurrentException
        {
            get { return Recurrent && Value != null; }
        }

        public string RecurrentMasterId { get; private set; }

        public string ResourceId { get; private set; }

        public DateTime Start { get; private set; }

        public TagCollection Tag { get; private set; }

        public string Text { get; private set; }

        public string Value { get; private set; }
    }
}
