using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DayPilot.Web.Ui.Enums;

namespace DayPilot.Web.Ui.Data
{
    /// <summary>
    /// One column of the calendar: a day, or a resource column (Value is then the resource id).
    /// Load lays its events out: all-day events go to allDayEvents, the others to eventParts, where
    /// overlapping events are put side by side.
    /// </summary>
    internal class Day
    {
        internal int cellDuration;
        internal DateTime end;
        private DateTime start;

        internal List<EventPart> allDayEvents = new List<EventPart>();
        internal List<EventPart> eventParts = new List<EventPart>();

        internal Day(DateTime start, DateTime end, string name, string value, int cellDuration, string toolTip, string[] sortDirections)
        {
            this.start = start;
            this.end = end;
            this.cellDuration = cellDuration;
            Name = name;
            Value = value;
            ToolTip = toolTip;
            SortDirections = sortDirections;

            // With no events the free time spans the whole day.
            MinStart = end;
            MaxEnd = start;
        }

        /// <summary>
        /// Decides whether an all-day event's end date is inclusive.
        /// </summary>
        internal AllDayEndEnum AllDayEnd { get; set; }

        internal DateTime End
        {
            get { return end; }
        }

        /// <summary>
        /// The latest box end of the timed events.
        /// </summary>
        internal DateTime MaxEnd { get; private set; }

        /// <summary>
        /// The earliest box start of the timed events.
        /// </summary>
        internal DateTime MinStart { get; private set; }

        internal string Name { get; private set; }

        internal string[] SortDirections { get; private set; }

        internal DateTime Start
        {
            get { return start; }
        }

        internal string ToolTip { get; private set; }

        internal UseBoxesEnum UseEventBoxes { get; set; }

        internal string Value { get; private set; }

        /// <summary>
        /// Takes the events of this day (and, for a resource column, of this resource) from items.
        /// </summary>
        internal void Load(ArrayList items)
        {
            List<EventPart> parts = new List<EventPart>();

            foreach (Event e in items)
            {
                if (Value != null && e.ResourceId != Value)
                    continue;

                if (e.AllDay)
                {
                    DateTime allDayEnd = AllDayEnd == AllDayEndEnum.Date ? e.End.Date.AddDays(1) : e.End;
                    // A zero-length all-day event belongs to the day it starts.
                    if (e.Start < end && (allDayEnd > start.Date || e.Start == start.Date))
                        allDayEvents.Add(new EventPart(this, e, false));
                    continue;
                }

                // A zero-length event at the day start belongs here too.
                if (e.Start >= end || (e.End <= start && e.Start < start))
                    continue;

                bool useBox = UseEventBoxes == UseBoxesEnum.Always || (UseEventBoxes == UseBoxesEnum.ShortEventsOnly && (e.End - e.Start).TotalMinutes < cellDuration);
                parts.Add(new EventPart(this, e, useBox));
            }

            // Stable, so events with the same box keep the order of items.
            eventParts = parts.OrderBy(p => p.BoxStart).ThenByDescending(p => p.BoxEnd).ToList();

            // Overlapping boxes form a block; the block is split into as many columns as it needs.
            List<EventPart> block = new List<EventPart>();
            DateTime blockEnd = DateTime.MinValue;
            foreach (EventPart p in eventParts)
            {
                if (block.Count > 0 && p.BoxStart >= blockEnd)
                {
                    arrangeBlock(block);
                    block = new List<EventPart>();
                }
                block.Add(p);
                if (p.BoxEnd > blockEnd)
                    blockEnd = p.BoxEnd;

                if (p.BoxStart < MinStart)
                    MinStart = p.BoxStart;
                if (p.BoxEnd > MaxEnd)
                    MaxEnd = p.BoxEnd;
            }
            arrangeBlock(block);
        }

        private static void arrangeBlock(List<EventPart> block)
        {
            List<EvColumn> columns = new List<EvColumn>();
            foreach (EventPart p in block)
            {
                EvColumn column = columns.Find(c => c.End <= p.BoxStart);
                if (column == null)
                {
                    column = new EvColumn();
                    columns.Add(column);
                }
                column.End = p.BoxEnd;
                p.EvColumn = column;
            }

            for (int i = 0; i < columns.Count; i++)
            {
                columns[i].StartsAtPct = i * 100 / columns.Count;
                columns[i].WidthPct = 100 / columns.Count;
            }
        }
    }
}
