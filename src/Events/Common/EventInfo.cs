/*
 * Carries one event's data between the client's JSON and server code. The private JSON
 * constructor, reached through FromJson and ListFromJson, reads the keys value, start, end, text,
 * resource, isAllDay, tag and recurrentMasterId. Create and CreateRecurring build partial
 * instances holding only an ID, or a master ID with a start. ToJson writes the same keys back.
 */
using System;
using System.Collections.Generic;
using DayPilot.Json;

namespace DayPilot.Web.Ui.Events.Common
{
    public class EventInfo
    {
        #region Construction

        private EventInfo() { }

        private EventInfo(JsonData parameters)
        {
            Value = (string)parameters["value"];
            Start = (DateTime)parameters["start"];
            End = (DateTime)parameters["end"];
            Text = (string)parameters["text"];
            ResourceId = (string)parameters["resource"];
            // isAllDay arrives as a number: 0 gives false and any other value, e.g. 1, gives true.
            IsAllDay = Convert.ToBoolean((int)parameters["isAllDay"]);
            Tag = new TagCollection(parameters["tag"]);
            RecurrentMasterId = (string) parameters["recurrentMasterId"];
        }

        /// <summary>
        /// Only Value is set; Start and End stay DateTime.MinValue and the other members null.
        /// </summary>
        public static EventInfo Create(string value)
        {
            var result = new EventInfo();
            result.Value = value;
            return result;
        }

        /// <summary>
        /// Names one occurrence of a series by master ID and start; Value stays null.
        /// </summary>
        public static EventInfo CreateRecurring(string recurrentMasterId, DateTime start)
        {
            var result = new EventInfo();
            result.RecurrentMasterId = recurrentMasterId;
            result.Start = start;
            return result;
        }

        #endregion
        public DateTime End { get; private set; }
        public bool IsAllDay { get; private set; }
        public string RecurrentMasterId { get; private set; }
        public string ResourceId { get; private set; }
        public DateTime Start { get; private set; }
        public TagCollection Tag { get; private set; }
        public string Text { get; private set; }
        public string Value { get; private set; }

        public static EventInfo FromJson(JsonData parameters)
        {
            return new EventInfo(parameters);
        }

        /// <summary>
        /// A null or non-array input yields an empty list instead of an error; otherwise items are
        /// converted in array order.
        /// </summary>
        internal static List<EventInfo> ListFromJson(JsonData array)
        {
            if (array == null || !array.IsArray)
            {
                return new List<EventInfo>();
            }
            var parsed = new List<EventInfo>();
            for (int i = 0; i < array.Count; i++)
            {
                parsed.Add(FromJson(array[i]));
            }
            return parsed;
        }

        public JsonData ToJson()
        {
            var jd = new JsonData();
            jd.SetJsonType(JsonType.Object);
            jd["value"] = Value;
            // The "s" format is the sortable ISO 8601 pattern with whole seconds and no offset, so
            // the DateTime Kind is not written.
            jd["start"] = Start.ToString("s");
            jd["end"] = End.ToString("s");
            jd["text"] = Text;
            jd["resource"] = ResourceId;
            jd["isAllDay"] = IsAllDay;
            // Create and CreateRecurring set no tags, which are written as null.
            jd["tag"] = Tag != null ? Tag.ToJson() : null;
            jd["recurrentMasterId"] = RecurrentMasterId;
            return jd;
        }

    }
}
