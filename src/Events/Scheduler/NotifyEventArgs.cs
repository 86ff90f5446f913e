/*
 * Unpacks a batch of client actions into typed event arguments. The JSON constructor chains to the
 * parameterless one, so Queue exists even when no actions arrive. It then sends each item of the
 * "actions" array through fromJson, keeping array order.
 */
using System;
using System.Collections.Generic;
using DayPilot.Json;

namespace DayPilot.Web.Ui.Events.Scheduler
{
    public class NotifyEventArgs : DayPilotEventArgs
    {
        public NotifyEventArgs()
        {
            Queue = new List<DayPilotEventArgs>();
        }

        public NotifyEventArgs(JsonData parameters, JsonData jsonData) : this()
        {
            Data = jsonData;
            // A missing or JSON-null "actions" leaves the queue empty, while any other non-array
            // value throws.
            if (parameters["actions"] != null && !parameters["actions"].IsNull)
            {
                if (!parameters["actions"].IsArray)
                {
                    throw new Exception("Array of actions expected.");
                }
                foreach (JsonData item in parameters["actions"])
                {
                    Queue.Add(fromJson(item));
                }
            }
        }

        /// <summary>
        /// Picks the argument type by the item's case-sensitive "name" and passes its "params" and
        /// "data" on. An unrecognized name, e.g. "EventClick", throws, so the whole constructor
        /// fails.
        /// </summary>
        private DayPilotEventArgs fromJson(JsonData data)
        {
            switch ((string)data["name"])
            {
                case "Command":
                    return new CommandEventArgs(data["params"], data["data"]);

                case "EventMove":
                    return new EventMoveEventArgs(data["params"], data["data"]);

                case "EventResize":
                    return new EventResizeEventArgs(data["params"], data["data"]);

                case "EventAdd":
                    return new EventAddEventArgs(data["params"], data["data"]);

                case "EventUpdate":
                    return new EventUpdateEventArgs(data["params"], data["data"]);

                case "EventRemove":
                    return new EventRemoveEventArgs(data["params"], data["data"]);
            }
            throw new Exception("Unrecognized command");
        }

        public List<DayPilotEventArgs> Queue { get; private set; }
    }
}
