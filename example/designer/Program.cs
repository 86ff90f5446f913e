using System;
using System.ComponentModel.Design;
using System.Reflection;
using System.Runtime.Serialization;
using DayPilot.Web.Ui;
using DayPilot.Web.Ui.Design;
using DayPilot.Web.Ui.Enums;
using DayPilot.Web.Ui.Enums.Calendar;

// Does the page designer's part: creates a calendar and its designer and prints the design-time
// HTML of the days view and of the resources view.
class Program
{
    static string DesignTimeHtml(DayPilotCalendar calendar)
    {
        DayPilotCalendarDesigner designer;
        if (Type.GetType("Mono.Runtime") == null)
        {
            designer = new DayPilotCalendarDesigner();
            designer.Initialize(calendar);
        }
        else
        {
            // Mono's System.Design leaves DataBoundControlDesigner unimplemented (its constructor,
            // Initialize and Dispose throw): skip the constructor and the finalizer, and store the
            // component where ComponentDesigner.Initialize does.
            designer = (DayPilotCalendarDesigner) FormatterServices.GetUninitializedObject(typeof (DayPilotCalendarDesigner));
            GC.SuppressFinalize(designer);
            typeof (ComponentDesigner).GetField("_component", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(designer, calendar);
        }
        return designer.GetDesignTimeHtml();
    }

    static void Main()
    {
        var week = new DayPilotCalendar { ID = "week", ViewType = ViewTypeEnum.Days, Days = 7, StartDate = new DateTime(2024, 1, 1), HeightSpec = HeightSpecEnum.BusinessHoursNoScroll, ShowAllDayEvents = true };

        var resources = new DayPilotCalendar { ID = "resources", ViewType = ViewTypeEnum.Resources, HeaderLevels = 2, StartDate = new DateTime(2024, 1, 1), HeightSpec = HeightSpecEnum.BusinessHoursNoScroll };
        foreach (string building in new[] {"A", "B"})
        {
            var parent = new Column("Building " + building, building);
            parent.Children.Add(new Column("Room " + building + "1", building + "1"));
            parent.Children.Add(new Column("Room " + building + "2", building + "2"));
            resources.Columns.Add(parent);
        }

        Console.WriteLine("<!DOCTYPE html><html><body style='font-family: sans-serif'>");
        Console.WriteLine("<h3>Days view (7 days)</h3>");
        Console.WriteLine(DesignTimeHtml(week));
        Console.WriteLine("<h3>Resources view (2 header levels)</h3>");
        Console.WriteLine(DesignTimeHtml(resources));
        Console.WriteLine("</body></html>");
    }
}
