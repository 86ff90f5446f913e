/*
 * Arguments for a request to load one tree node, identified by the node index sent in the JSON
 * parameters.
 */
using DayPilot.Json;

namespace DayPilot.Web.Ui.Events
{
    public class LoadNodeEventArgs : DayPilotEventArgs
    {
        internal int index;
        /// <summary>
        /// The constructor does not set this, so it stays null unless other internal code assigns
        /// it.
        /// </summary>
        internal Resource resource;

        internal LoadNodeEventArgs(JsonData parameters, JsonData data)
        {
            Data = data;

            index = (int) parameters["index"];
        }

        public int Index
        {
            get { return index; }
        }

        public Resource Resource
        {
            get { return resource; }
        }
    }
}
