/*
 * Arguments for a context menu command on a resource header, carrying the command name and the
 * resource index.
 */
using DayPilot.Json;

namespace DayPilot.Web.Ui.Events.Scheduler
{
    public class ResourceHeaderMenuClickEventArgs : DayPilotEventArgs
    {
        private string command;
        private readonly int index;
        /// <summary>
        /// The constructor does not set this, so it stays null unless other internal code assigns
        /// it.
        /// </summary>
        internal Resource resource;

        internal ResourceHeaderMenuClickEventArgs(JsonData parameters, JsonData data)
        {
            // The index is read from the nested resource object inside the parameters.
            index = (int)parameters["resource"]["index"];
            // The command is cast from the "command" JSON parameter to a string.
            command = (string)parameters["command"];

            Data = data;
        }

        /// <summary>
        /// Command string.
        /// </summary>    
        public string Command
        {
            get { return command; }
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
