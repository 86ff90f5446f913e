/*
 * Builds the arguments for a cell bubble, either from three URL-encoded strings or from a JSON
 * object with start, end and resource keys.
 */
using System;
using DayPilot.Json;
using DayPilot.Utils;

namespace DayPilot.Web.Ui.Events.Bubble
{
    /// <summary>
    /// Bubble for a cell.
    /// </summary>
    public class RenderCellBubbleEventArgs : RenderEventArgs
    {
        /// <summary>
        /// Legacy parts: start, end, resource.
        /// </summary>
        internal RenderCellBubbleEventArgs(string[] parts)
        {
            // The array needs at least three entries or the index access throws; any further
            // entries are ignored.
            Start = Encoder.UrlDecodeDateTime(parts[0]);
            End = Encoder.UrlDecodeDateTime(parts[1]);
            ResourceId = Encoder.UrlDecode(parts[2]);
        }

        internal RenderCellBubbleEventArgs(JsonData data)
        {
            Start = (DateTime)data["start"];
            End = (DateTime)data["end"];
            ResourceId = (string)data["resource"];
        }

        public DateTime End { get; private set; }

        public string ResourceId { get; private set; }

        public DateTime Start { get; private set; }
    }
}
