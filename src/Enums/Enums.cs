/*
 * Shared option sets for the UI controls. Each enum takes default int values numbered from zero in
 * declaration order, so reordering members changes their numbers and default(T) is always the
 * first member. Several enums pick how a client action is handled: script, postback, callback,
 * notify or disabled. The rest choose layout and formatting settings.
 */
using System.Collections.Generic;

namespace DayPilot.Web.Ui.Enums {
    /// <summary>
    /// Sunday through Saturday are 0 to 6, the same numbers as System.DayOfWeek. Auto is 7, which
    /// has no DayOfWeek name.
    /// </summary>
    public enum WeekStartsEnum {
        Sunday,
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday,
        Auto
    }

    public enum TimeFormat {
        Clock12Hours,
        Clock24Hours,
        Auto,
    }

    public enum WeekNumberAlgorithm {
        Auto,
        US,
        ISO8601
    }

    public enum StackingMode {
      Row,
      Cell
    }

    public enum ShadowType {
        Outline,
        Fill
    }

    public enum SchedulerHeightSpec { 
        Auto,
        Fixed,
        Max,
        Parent100Pct
    }

    /// <summary>
    /// This is a different type from the Navigator enum of the same name. Hold and HoldForever
    /// exist only here.
    /// </summary>
    public enum TimeRangeSelectedHandling {
        JavaScript,
        PostBack,
        CallBack,
        Disabled,
        Hold,
        HoldForever,
    }

    public enum UserActionHandling {
        JavaScript,
        PostBack,
        CallBack,
        Notify,
        Disabled

    }

    public enum UseBoxesEnum {
        Always,
        ShortEventsOnly,
        Never
    }

    public enum TextDirection {
        Auto,
        RTL,
        LTR
    }

    public enum NotifyCommitType {
        Immediate,
        Queue
    }

    public enum SeparatorLayer
    {
        BelowEvents,
        AboveEvents
    }

    public enum TextAlignment {
        Left, 
        Center
    }

    /// <summary>
    /// How the client redraws after a callback. Auto becomes Full or Incremental by comparing hashes.
    /// </summary>
    public enum CallBackUpdateType {
        None,
        Full,
        Auto,
        Incremental
    }

    /// <summary>
    /// Select exists only for clicks. JavaScript is 0 here, so it is the default.
    /// </summary>
    public enum EventClickHandlingEnum {
        JavaScript,
        PostBack,
        CallBack,
        Select,
        Disabled
    }

    /// <summary>
    /// ContextMenu comes first, so it is value 0 and the default for right-click handling.
    /// </summary>
    public enum EventRightClickHandlingEnum {
        ContextMenu,
        JavaScript,
        PostBack,
        CallBack,
        Disabled
    }

    /// <summary>
    /// Whether the event text floats over the time labels or stays below them.
    /// </summary>
    public enum Layer {
        Floats,
        Bottom
    }

}
