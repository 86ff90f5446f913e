/*
 * Reads the index from parameters resource.index; the internal resource field is left null by the
 * constructor, so only code in this assembly can fill Resource.
 */
using DayPilot.Json;

namespace DayPilot.Web.Ui.Events.Scheduler
{
    public class ResourceCollapseEventArgs : DayPilotEventArgs
    {
        private readonly int index;
        internal Resource resource;

        internal ResourceCollapseEventArgs(JsonData parameters, JsonData data)
        {
            index = (int)parameters["resource"]["index"];
            Data = data;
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
