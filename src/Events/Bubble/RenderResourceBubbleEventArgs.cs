using DayPilot.Json;
using DayPilot.Utils;

namespace DayPilot.Web.Ui.Events.Bubble
{
    /// <summary>
    /// Bubble for a resource (a row or column header).
    /// </summary>
    public class RenderResourceBubbleEventArgs : RenderEventArgs
    {
        /// <summary>
        /// Legacy parts: resource.
        /// </summary>
        internal RenderResourceBubbleEventArgs(string[] parts)
        {
            ResourceId = Encoder.UrlDecode(parts[0]);
        }

        internal RenderResourceBubbleEventArgs(JsonData data)
        {
            ResourceId = (string)data["resource"];
        }

        public string ResourceId { get; private set; }
    }
}
