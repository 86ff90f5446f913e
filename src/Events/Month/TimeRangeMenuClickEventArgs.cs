/*
 * Arguments for a command chosen on a selected time range: start and end come from the nested
 * "selection" object and the command from "command", each read once into a readonly field.
 */
using System;
using DayPilot.Json;

namespace DayPilot.Web.Ui.Events.Month
{
    public class TimeRangeMenuClickEventArgs : DayPilotEventArgs
    {
        private readonly string command;
        private readonly DateTime end;
        private readonly DateTime start;

        internal TimeRangeMenuClickEventArgs(JsonData parameters, JsonData data)
        {
            start = (DateTime)parameters["selection"]["start"];
            end = (DateTime)parameters["selection"]["end"];
            command = (string)parameters["command"];
            Data = data;
        }

        public string Command
        {
            get { return command; }
        }

        public DateTime End
        {
            get { return end; }
        }

        public DateTime Start
        {
            get { return start; }
        }
    }
}
