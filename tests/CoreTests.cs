/*
 * Exercises the library's JSON layer and its design-time converters without a running page.
 * JsonTests parse text with SimpleJsonDeserializer, read values through JsonData, TagCollection
 * and NotifyEventArgs, and serialize back. ConverterTests push columns, separators and events
 * through their TypeConverters to a string and back. They also check which control IDs the ID
 * converters offer from a container. Every test builds its own input, so none depends on another.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Web.UI;
using DayPilot.Json;
using DayPilot.Web.Ui;
using DayPilot.Web.Ui.Data;
using DayPilot.Web.Ui.Design;
using DayPilot.Web.Ui.Events;
using DayPilot.Web.Ui.Events.Scheduler;
using DayPilot.Web.Ui.Json;
using DayPilot.Web.Ui.Serialization;
using Xunit;

public class JsonTests
{
    [Fact]
    public void ReadsJsonAndWritesItBack()
    {
        // The exact input text is also the expected output, so key order, the escaped quote, the
        // date format and the number 2.5 must all serialize back unchanged.
        string text = "{\"a\":1,\"s\":\"x\\\"y\",\"d\":\"2024-03-01T09:30:00\",\"n\":null,\"l\":[true,2.5,{\"k\":[]}]}";
        JsonData data = SimpleJsonDeserializer.Deserialize(text);

        Assert.Equal(1, (int) data["a"]);
        Assert.Equal("x\"y", (string) data["s"]);
        // The date-shaped string comes back as a DateTime, not as a string.
        Assert.Equal(new DateTime(2024, 3, 1, 9, 30, 0), (DateTime) data["d"]);
        // A JSON null is a JsonData with IsNull set, while an absent key yields a C# null.
        Assert.True(data["n"].IsNull);
        Assert.Null(data["missing"]);
        Assert.True(data["l"].IsArray);
        Assert.Equal(1, (int) data["l"][0]);
        // Keys keep the order they had in the text.
        Assert.Equal(new[] { "a", "s", "d", "n", "l" }, data.Keys);
        var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
        // de-DE writes decimals with a comma, so this catches 2.5 being formatted with the thread
        // culture.
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            Assert.Equal(text, SimpleJsonSerializer.Serialize(data));
        }
        finally
        {
            // Restored in finally so that a failed assert still leaves later tests on this thread
            // in their usual culture.
            System.Threading.Thread.CurrentThread.CurrentCulture = culture;
        }
    }

    [Fact]
    public void RefusesBrokenJson()
    {
        // A key with no value and an unclosed array must both fail with FormatException.
        Assert.Throws<FormatException>(() => SimpleJsonDeserializer.Deserialize("{\"a\":}"));
        Assert.Throws<FormatException>(() => SimpleJsonDeserializer.Deserialize("[1,2"));
    }

    [Fact]
    public void TagCollectionReadsByNameAndIndex()
    {
        var tags = new TagCollection(SimpleJsonDeserializer.Deserialize("{\"type\":\"work\",\"owner\":null}"));

        Assert.Equal("work", tags["type"]);
        // Index 0 is the first key in the JSON object.
        Assert.Equal("work", tags[0]);
        Assert.Null(tags["owner"]);
        // An unknown name throws instead of returning null, unlike a known name whose value is
        // null.
        Assert.Throws<ArgumentOutOfRangeException>(() => tags["unknown"]);

        // Names and values are given as parallel arrays, and a null value stays null.
        var bound = new TagCollection(new[] { "type", "owner" }, new[] { "work", null });
        Assert.Null(bound["owner"]);
    }

    [Fact]
    public void NotifyQueuesEachActionAndRefusesUnknownOnes()
    {
        // One event object is reused in every action; its value "1" and text "A" are checked
        // below.
        string e = "{\"value\":\"1\",\"start\":\"2024-03-01T00:00:00\",\"end\":\"2024-03-02T00:00:00\",\"text\":\"A\",\"resource\":null,\"isAllDay\":0,\"tag\":{},\"recurrentMasterId\":null}";
        string actions = "{\"actions\":["
            + "{\"name\":\"Command\",\"params\":{\"command\":\"refresh\"}},"
            + "{\"name\":\"EventMove\",\"params\":{\"e\":" + e + ",\"newStart\":\"2024-03-05T00:00:00\",\"newEnd\":\"2024-03-06T00:00:00\"}},"
            + "{\"name\":\"EventResize\",\"params\":{\"e\":" + e + ",\"newStart\":\"2024-03-01T00:00:00\",\"newEnd\":\"2024-03-03T00:00:00\"}},"
            + "{\"name\":\"EventAdd\",\"params\":{\"e\":" + e + "}},"
            + "{\"name\":\"EventUpdate\",\"params\":{\"oldEvent\":" + e + ",\"newEvent\":" + e + "}},"
            + "{\"name\":\"EventRemove\",\"params\":{\"e\":" + e + "}}]}";

        // Each entry of actions becomes one typed args object in Queue, in the order given.
        var args = new NotifyEventArgs(SimpleJsonDeserializer.Deserialize(actions), null);

        Assert.Equal(6, args.Queue.Count);
        Assert.Equal("refresh", ((DayPilot.Web.Ui.Events.CommandEventArgs) args.Queue[0]).Command);
        Assert.Equal(new DateTime(2024, 3, 5), ((EventMoveEventArgs) args.Queue[1]).NewStart);
        Assert.Equal(new DateTime(2024, 3, 3), ((EventResizeEventArgs) args.Queue[2]).NewEnd);
        Assert.Equal("A", ((EventAddEventArgs) args.Queue[3]).Event.Text);
        Assert.IsType<EventUpdateEventArgs>(args.Queue[4]);
        Assert.Equal("1", ((EventRemoveEventArgs) args.Queue[5]).Event.Value);

        var unknown = SimpleJsonDeserializer.Deserialize("{\"actions\":[{\"name\":\"Explode\",\"params\":{}}]}");
        // Assert.Throws matches the exact type, so the unknown action must raise a plain
        // Exception, not a subclass.
        Assert.Throws<Exception>(() => new NotifyEventArgs(unknown, null));
    }
}

public class ConverterTests
{
    [Fact]
    public void ColumnsWithChildrenRoundTrip()
    {
        var columns = new ColumnCollection();
        // The ampersand in ToolTip checks escaping in the string form, and Date checks that dates
        // survive too.
        var room = new Column("Room A", "A") { ToolTip = "first & best", Date = new DateTime(2024, 3, 1) };
        room.Children.Add(new Column("Desk 1", "A1") { ToolTip = "t" });
        columns.Add(room);

        var converter = new ColumnCollectionConverter();
        // With a null context and culture, the converter must work without a designer.
        string text = (string) converter.ConvertTo(null, null, columns, typeof(string));
        var back = (ColumnCollection) converter.ConvertFrom(null, null, text);

        Column a = null;
        // The collection holds one column, so the loop leaves a on it; the same pattern finds the
        // child below.
        foreach (Column c in back) a = c;
        Assert.Equal("Room A", a.Name);
        Assert.Equal("first & best", a.ToolTip);
        Assert.Equal(new DateTime(2024, 3, 1), a.Date);
        Column child = null;
        foreach (Column c in a.Children) child = c;
        Assert.Equal("A1", child.Value);
    }

    [Fact]
    public void SeparatorRoundTrips()
    {
        var separators = new SeparatorCollection();
        separators.Add(new Separator { Location = new DateTime(2024, 3, 1, 12, 0, 0), Color = System.Drawing.Color.Red });

        var converter = new SeparatorCollectionConverter();
        var back = (SeparatorCollection) converter.ConvertFrom(null, null, converter.ConvertTo(null, null, separators, typeof(string)));

        var s = (Separator) ((IList) back)[0];
        Assert.Equal(new DateTime(2024, 3, 1, 12, 0, 0), s.Location);
        // Compared as ARGB because the round trip may not keep Color.Red as a named colour, and
        // Color equality takes the name into account.
        Assert.Equal(System.Drawing.Color.Red.ToArgb(), s.Color.ToArgb());
    }

    [Fact]
    public void EventWithTagsAndSortValuesRoundTrips()
    {
        // The null entry in the tags array checks that nulls survive the string form.
        var e = new Event(new DateTime(2024, 3, 1), new DateTime(2024, 3, 2), "7", "Meeting", "R1", new[] { "red", null }, null, true)
        {
            Sort = new[] { "2", "b" }, Recurrent = true, RecurrentMasterId = "3"
        };

        // TypeDescriptor finds the converter registered for Event, so this also checks that such a
        // registration exists.
        TypeConverter converter = TypeDescriptor.GetConverter(typeof(Event));
        var back = (Event) converter.ConvertFrom(converter.ConvertTo(e, typeof(string)));

        Assert.Equal(e.Start, back.Start);
        Assert.Equal("Meeting", back.Text);
        Assert.Equal("R1", back.ResourceId);
        Assert.True(back.AllDay);
        // Tags compare element by element, so the second entry must come back as null rather than
        // an empty string.
        Assert.Equal(new[] { "red", null }, back.Tags);
        Assert.Equal(new[] { "2", "b" }, back.Sort);
        Assert.True(back.Recurrent);
        Assert.Equal("3", back.RecurrentMasterId);
    }

    /// <summary>
    /// A minimal descriptor context: only Container carries data, and the other members return null
    /// or do nothing.
    /// </summary>
    private class Context : ITypeDescriptorContext
    {
        private readonly Container container = new Container();
        /// <summary>
        /// Each control is added under its ID, which is the name the converters offer.
        /// </summary>
        public Context(params Control[] controls) { foreach (var c in controls) container.Add(c, c.ID); }
        public IContainer Container { get { return container; } }
        public object Instance { get { return null; } }
        public PropertyDescriptor PropertyDescriptor { get { return null; } }
        public bool OnComponentChanging() { return true; }
        public void OnComponentChanged() { }
        public object GetService(Type serviceType) { return null; }
    }

    [Fact]
    public void ControlIdConvertersOfferOnlyTheirOwnControls()
    {
        var context = new Context(new DayPilotMonth { ID = "month" }, new DayPilotCalendar { ID = "calendar" },
            new DayPilotScheduler { ID = "scheduler" }, new DayPilotMenu { ID = "menu" }, new DayPilotBubble { ID = "bubble" });

        // CalendarControlConverter offers the calendar, month and scheduler, and leaves out the
        // menu and bubble.
        Assert.Equal(new[] { "calendar", "month", "scheduler" }, Offered(new CalendarControlConverter(), context));
        Assert.Equal(new[] { "menu" }, Offered(new MenuControlConverter(), context));
        Assert.Equal(new[] { "bubble" }, Offered(new BubbleControlConverter(), context));
    }

    /// <summary>
    /// Collects the standard values as strings, sorted ordinally so the comparison does not depend
    /// on container order.
    /// </summary>
    private static string[] Offered(TypeConverter converter, ITypeDescriptorContext context)
    {
        var ids = new System.Collections.Generic.List<string>();
        foreach (object id in converter.GetStandardValues(context)) ids.Add((string) id);
        ids.Sort(StringComparer.Ordinal);
        return ids.ToArray();
    }
}
