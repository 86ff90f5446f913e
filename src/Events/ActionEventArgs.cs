/*
 * Turns the parameters of a client action into typed arguments for server event handlers. Each
 * constructor reads its values from the parameters JSON by fixed key names and stores the second
 * JSON object as Data. The constructors are internal and the setters private, so a handler can
 * only read what the client sent.
 */
using System;
using DayPilot.Json;
using DayPilot.Web.Ui.Events.Common;

namespace DayPilot.Web.Ui.Events
{
    public class CommandEventArgs : DayPilotEventArgs
    {
        internal CommandEventArgs(JsonData parameters, JsonData data)
        {
            Command = (string) parameters["command"];
            Data = data;
        }

        public string Command { get; private set; }
    }

    public class EventClickEventArgs : DayPilotEventArgs
    {
        internal EventClickEventArgs(JsonData parameters, JsonData data)
        {
            Event = EventInfo.FromJson(parameters["e"]);
            Data = data;
        }

        public EventInfo Event { get; private set; }
    }

    public class EventMoveEventArgs : DayPilotEventArgs
    {
        /// <summary>
        /// The key names must match what the client sends: e holds the event, parsed by
        /// EventInfo.FromJson, and newStart and newEnd hold the target range.
        /// </summary>
        internal EventMoveEventArgs(JsonData parameters, JsonData data)
        {
            Event = EventInfo.FromJson(parameters["e"]);
            NewStart = (DateTime) parameters["newStart"];
            NewEnd = (DateTime) parameters["newEnd"];
            Data = data;
        }

        /// <summary>
        /// The event as it was before the move.
        /// </summary>
        public EventInfo Event { get; private set; }
        public DateTime NewEnd { get; private set; }
        public DateTime NewStart { get; private set; }
    }

    public class EventResizeEventArgs : DayPilotEventArgs
    {
        /// <summary>
        /// The keys are the same as for a move; a resize differs only in which of the two new times
        /// the client changed.
        /// </summary>
        internal EventResizeEventArgs(JsonData parameters, JsonData data)
        {
            Event = EventInfo.FromJson(parameters["e"]);
            NewStart = (DateTime) parameters["newStart"];
            NewEnd = (DateTime) parameters["newEnd"];
            Data = data;
        }

        /// <summary>
        /// The event as it was before the resize.
        /// </summary>
        public EventInfo Event { get; private set; }
        public DateTime NewEnd { get; private set; }
        public DateTime NewStart { get; private set; }
    }

    public class EventMenuClickEventArgs : DayPilotEventArgs
    {
        /// <summary>
        /// Carries both the chosen menu command and the event the menu was opened on; the command
        /// is read from the same command key as in CommandEventArgs.
        /// </summary>
        internal EventMenuClickEventArgs(JsonData parameters, JsonData data)
        {
            Event = EventInfo.FromJson(parameters["e"]);
            Command = (string) parameters["command"];
            Data = data;
        }

        public string Command { get; private set; }
        public EventInfo Event { get; private set; }
    }

    public class TimeRangeSelectedEventArgs : DayPilotEventArgs
    {
        /// <summary>
        /// Unlike the other arguments, no event is involved, so only the start and end keys of the
        /// selected range are read.
        /// </summary>
        internal TimeRangeSelectedEventArgs(JsonData parameters, JsonData data)
        {
            Start = (DateTime) parameters["start"];
            End = (DateTime) parameters["end"];
            Data = data;
        }

        public DateTime End { get; private set; }
        public DateTime Start { get; private set; }
    }
}
