/*
 * Scheduler option enums. The four resource and time header handling types share one member order,
 * so Disabled is value 0 and the default for each. In the shared UserActionHandling, JavaScript is
 * 0.
 */
namespace DayPilot.Web.Ui.Enums.Scheduler
{
    public enum ResourceExpandHandlingType { 
        Disabled,
        CallBack,
        PostBack,
        JavaScript
    }

    public enum ResourceCollapseHandlingType { 
        Disabled,
        CallBack,
        PostBack,
        JavaScript
    }

    public enum ResourceHeaderClickHandlingType { 
        Disabled,
        CallBack,
        PostBack,
        JavaScript
    }

    public enum TimeHeaderClickHandlingType { 
        Disabled,
        CallBack,
        PostBack,
        JavaScript
    }

    public enum ViewTypeEnum
    {
        Days,
        Resources,
        Gantt
    }

    public enum EventHoverHandlingEnum
    {
        Disabled,
        Bubble,
    }

    public enum CornerShape {
        Regular,
        Rounded
    }

    public enum AutoScrollType
    {
        Always,
        Drag,
        Disabled
    }

    /// <summary>
    /// Duration is 0, so the default bar mode.
    /// </summary>
    public enum DurationBarMode
    {
        Duration,
        PercentComplete
    }

}
