using System;
using DayPilot.Json;
using DayPilot.Utils;

namespace DayPilot.Web.Ui.Events.Bubble
{
    /// <summary>
    /// Bubble for a calendar event.
    /// </summary>
    public class RenderEventBubbleEventArgs : RenderEventArgs
    {
        /// <summary>
        /// Legacy parts: value, start, end, text, resource. They carry no tags, so Tag stays null.
        /// </summary>
        internal RenderEventBubbleEventArgs(string[] parts)
        {
            Value = Encoder.UrlDecode(parts[0]);
            Start = Encoder.UrlDecodeDateTime(parts[1]);
            End = Encoder.UrlDecodeDateTime(parts[2]);
            Text = Encoder.UrlDecode(parts[3]);
            ResourceId = Encoder.UrlDecode(parts[4]);
        }

        /// <summary>
        /// Reads the event from "e" ({"type": "Event", "e": event}).
        /// </summary>
        internal RenderEventBubbleEventArgs(JsonData data)
        {
            JsonData e = data["e"];
            Value = (string)e["value"];
            Start = (DateTime)e["start"];
            End = (DateTime)e["end"];
            Text = (string)e["text"];
            ResourceId = (string)e["resource"];
            Tag = new TagCollection(e["tag"]);
        }

        public DateTime End { get; private set; }

        public string ResourceId { get; private set; }

        public DateTime Start { get; private set; }

        public TagCollection Tag { get; private set; }

        public string Text { get; private set; }

        public string Value { get; private set; }
    }
}
