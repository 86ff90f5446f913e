using System;
using DayPilot.Json;
using DayPilot.Utils;

namespace DayPilot.Web.Ui.Events.Bubble
{
    /// <summary>
    /// Bubble for a time range (a time header cell).
    /// </summary>
    public class RenderTimeBubbleEventArgs : RenderEventArgs
    {
        /// <summary>
        /// Legacy parts: start, end.
        /// </summary>
        internal RenderTimeBubbleEventArgs(string[] parts)
        {
            Start = Encoder.UrlDecodeDateTime(parts[0]);
            End = Encoder.UrlDecodeDateTime(parts[1]);
        }

        internal RenderTimeBubbleEventArgs(JsonData data)
        {
            Start = (DateTime)data["start"];
            End = (DateTime)data["end"];
        }

        public DateTime End { get; private set; }

        public DateTime Start { get; private set; }
    }
}
