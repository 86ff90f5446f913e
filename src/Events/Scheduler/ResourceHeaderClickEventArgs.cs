/*
 * Arguments for a click on a resource header, carrying the resource index sent by the client.
 */
using DayPilot.Json;

namespace DayPilot.Web.Ui.Events.Scheduler
{
    public class ResourceHeaderClickEventArgs : DayPilotEventArgs
    {
        private readonly int index;
        /// <summary>
        /// The constructor does not set this, so it stays null unless other internal code assigns
        /// it.
        /// </summary>
        internal Resource resource;

        internal ResourceHeaderClickEventArgs(JsonData parameters, JsonData data)
        {
            // The index is read from the nested resource object inside the parameters.
            index = (int)parameters["resource"]["index"];

            Data = data;
        }
            
        /// <summary>
        /// Resource index
        /// </summary>
        public int Index
        {
            get { return index; }
        }

        /// <summary>
        /// Resource
        /// </summary>
        public Resource Resource
        {
            get { return resource; }
        }
    }
}
