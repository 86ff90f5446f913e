/*
 * Server side of an interactive month calendar web control. It turns data source rows into Event
 * objects, expands recurrence series, and keeps only those that fall in the visible weeks.
 * Rendering emits only an empty div plus a startup script. Postbacks and AJAX callbacks carry a
 * JSON payload that ExecuteEventJson decodes, restoring StartDate, selection, client state and
 * content hashes before raising the matching server event. Handlers call Update to choose how much
 * GetCallbackResult sends back, and Auto compares freshly computed cell and header hashes with the
 * client's. Most settings live in ViewState, which callbacks send back through a MAC-enabled field
 * that OnPagePreLoad reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Permissions;
using DayPilot.Json;
using DayPilot.Utils;
using DayPilot.Web.Ui.Ajax;
using DayPilot.Web.Ui.Data;
using DayPilot.Web.Ui.Design;
using DayPilot.Web.Ui.Enums;
using DayPilot.Web.Ui.Enums.Month;
using DayPilot.Web.Ui.Events;
using DayPilot.Web.Ui.Events.Common;
using DayPilot.Web.Ui.Events.Month;
using DayPilot.Web.Ui.Json;
using DayPilot.Web.Ui.Recurrence;
using DayPilot.Web.Ui.Export;
using ImageFormat = System.Drawing.Imaging.ImageFormat;
using CommandEventArgs = DayPilot.Web.Ui.Events.CommandEventArgs;
using CommandEventHandler = DayPilot.Web.Ui.Events.CommandEventHandler;
using BeforeCellRenderEventHandler = DayPilot.Web.Ui.Events.Month.BeforeCellRenderEventHandler;
using BeforeCellRenderEventArgs = DayPilot.Web.Ui.Events.Month.BeforeCellRenderEventArgs;
using BeforeHeaderRenderEventHandler = DayPilot.Web.Ui.Events.Month.BeforeHeaderRenderEventHandler;
using BeforeHeaderRenderEventArgs = DayPilot.Web.Ui.Events.Month.BeforeHeaderRenderEventArgs;
using HeaderClickEventHandler = DayPilot.Web.Ui.Events.Month.HeaderClickEventHandler;
using HeaderClickEventArgs = DayPilot.Web.Ui.Events.Month.HeaderClickEventArgs;
using TimeRangeDoubleClickEventHandler = DayPilot.Web.Ui.Events.Month.TimeRangeDoubleClickEventHandler;
using TimeRangeDoubleClickEventArgs = DayPilot.Web.Ui.Events.Month.TimeRangeDoubleClickEventArgs;
using TimeRangeMenuClickEventHandler = DayPilot.Web.Ui.Events.Month.TimeRangeMenuClickEventHandler;
using TimeRangeMenuClickEventArgs = DayPilot.Web.Ui.Events.Month.TimeRangeMenuClickEventArgs;

[assembly: TagPrefix("DayPilot", "DayPilot")]

namespace DayPilot.Web.Ui
{
    /// <summary>
    /// Interactive HTML-based month view control. Supports thihgs like editing event by drag and drop, event resizing, time range selection and more.
    /// </summary>
    [DefaultProperty(null)]
    [PersistChildren(false), ParseChildren(true)]
    [ToolboxBitmap(typeof (Calendar))]
    [AspNetHostingPermission(SecurityAction.LinkDemand, Level = AspNetHostingPermissionLevel.Minimal)]
    [AspNetHostingPermission(SecurityAction.InheritanceDemand, Level = AspNetHostingPermissionLevel.Minimal)]
    [Themeable(true)]
    public class DayPilotMonth : DataBoundControl, IPostBackEventHandler, ICallbackEventHandler
    {
        /// <summary>
        /// Created lazily by the CallBack property and reused for the rest of the request. Its
        /// GetHash value is stored as the "callBack" entry both in the hashes taken from the client
        /// header and in the hashes GetCallbackResult computes.
        /// </summary>
        private DayPilotMonthCallBack _callBack;
        /// <summary>
        /// Object a handler passes through Update(data) or Update(data, type). GetCallbackResult
        /// serializes it under CallBackData, and it stays null when no overload with data is
        /// called.
        /// </summary>
        private object _callbackData;
        /// <summary>
        /// Holds an exception thrown while RaiseCallbackEvent ran a handler. It is cleared at the
        /// start of each callback. When it is set, GetCallbackResult returns only a "$$$"-prefixed
        /// error text instead of the JSON reply.
        /// </summary>
        private Exception _callbackException;
        /// <summary>
        /// Message set by UpdateWithMessage during a handler and sent as Message in the callback
        /// reply. It is null unless that method was called.
        /// </summary>
        private string _callbackMessage;
        /// <summary>
        /// Set by the Update overloads while a handler runs and read afterwards by
        /// GetCallbackResult. There, Auto is resolved into Full or Incremental by comparing content
        /// hashes.
        /// </summary>
        private CallBackUpdateType _callbackUpdateType;
        /// <summary>
        /// Client state object taken from the request header in ExecuteEventJson. It is read
        /// through ClientState, which substitutes an empty JsonData while this is null.
        /// </summary>
        private JsonData _clientState;
        /// <summary>
        /// Column names used by ParseDataItem and PerformDataBinding. They live in plain fields
        /// rather than ViewState, so this class keeps them only for the current request. The
        /// exception is DataTagFields, whose parsed list is also written to ViewState.
        /// </summary>
        private string _dataEndField;
        private string _dataRecurrenceField;
        private string _dataServerTagFields;
        private string _dataStartField;
        private string _dataTagFields;
        private string _dataTextField;
        private string _dataValueField;
        /// <summary>
        /// True only while ExportBitmap runs MonthExport. IsExport exposes it.
        /// </summary>
        private bool _isExport;
        /// <summary>
        /// Bubble and the two menus are resolved by ID in OnLoad. Before then they are null, and
        /// they stay null when no control with that ID exists or the control has another type.
        /// </summary>
        internal DayPilotBubble Bubble;
        internal DayPilotMenu ContextMenu;
        internal DayPilotMenu ContextMenuSelection;

        /// <summary>
        /// Hashes describing what the client currently shows, taken from the request header.
        /// DifferentHashes compares newly computed hashes against these to decide between a full
        /// and an incremental update.
        /// </summary>
        private Hashtable _hashes = new Hashtable();
        /// <summary>
        /// Backing list for Items when StoreEventsInViewState is off. PerformDataBinding replaces
        /// it with a new list on every binding.
        /// </summary>
        private ArrayList _items = new ArrayList();

        /// <summary>
        /// Replaced with the selection the client sent on every postback or callback.
        /// GetCallbackResult serializes it back, so changes a handler makes here reach the client.
        /// </summary>
        public List<EventInfo> SelectedEvents = new List<EventInfo>();
        /// <summary>
        /// Parsed form of EventSortExpression. ParseDataItem reads one value per listed field from
        /// every data item. It starts as a new SortExpression instance until the setter assigns a
        /// parsed one.
        /// </summary>
        internal SortExpression SortFields = new SortExpression();

        /// <summary>
        /// Raised by GetCells once per visible day cell. Attaching any handler also makes full
        /// callback updates include per-cell properties and a real cells hash.
        /// </summary>
        [Description("Use this event to modify time cell properties before rendering.")]
        [Category("Rendering")]
        public event BeforeCellRenderEventHandler BeforeCellRender;

        /// <summary>
        /// Raised once per data item, and only when DataRecurrenceField is empty. A non-null Rule
        /// on the arguments turns that item into a recurrence master instead of a single event.
        /// </summary>
        [Category("Preprocessing")]
        [Description("Use this event to apply custom recurrence rules.")]
        public event BeforeEventRecurrenceHandler BeforeEventRecurrence;

        /// <summary>
        /// Raised from GetEventMap for every event sent to the client. The resulting map carries
        /// only those optional properties the handler changed away from their defaults.
        /// </summary>
        [Description("Use this event to modify event properties before rendering.")]
        [Category("Rendering")]
        public event BeforeEventRenderEventHandler BeforeEventRender;

        /// <summary>
        /// Raised from GetHeaders for each visible weekday column. Whether a handler is attached
        /// decides if header properties are computed, sent and hashed at all.
        /// </summary>
        [Category("Rendering")]
        [Description("Use this event to modify column header properties before rendering.")]
        public event BeforeHeaderRenderEventHandler BeforeHeaderRender;

        /// <summary>
        /// Dispatched by ExecuteEventJson for the "Command" action. As with every action here, a
        /// request whose event has no handler ends without doing anything.
        /// </summary>
        [Description("This event is fired using client-side .commandCallBack() function.")]
        [Category("User actions")]
        public event CommandEventHandler Command;

        /// <summary>
        /// Handlers receive arguments whose Source tells whether the request came from an AJAX
        /// callback or a full postback, based on Page.IsCallback.
        /// </summary>
        [Category("User actions")]
        [Description("Fires when a user clicks an event.  EventClickHandling must be set to PostBack or CallBack.")]
        public event EventClickEventHandler EventClick;

        [Category("User actions")]
        [Description("Fires when a user double-clicks an event.")]
        public event EventClickEventHandler EventDoubleClick;

        [Category("User actions")]
        [Description("Fires when a user clicks a menu item. MenuItem.Action must be set to PostBack or CallBack.")]
        public event EventMenuClickEventHandler EventMenuClick;

        [Category("User actions")]
        [Description("Fires when a user moves an event. EventMoveHandling must be set to PostBack or CallBack.")]
        public event EventMoveEventHandler EventMove;

        [Category("User actions")]
        [Description("Fires when a user resizes an event.  EventResizeHandling must be set to PostBack or CallBack.")]
        public event EventResizeEventHandler EventResize;

        [Category("User actions")]
        [Description("This event is fired when a user clicks an event with a right mouse button.")]
        public event EventRightClickEventHandler EventRightClick;

        [Category("User actions")]
        [Description("Fires when a user selects an event.")]
        public event EventSelectEventHandler EventSelect;

        [Category("User actions")]
        [Description("Fires when the user clicks a header with day name (Sunday, Monday...).")]
        public event HeaderClickEventHandler HeaderClick;

        [Description("Fires when a user double-clicks a selected time range. TimeRangeDoubleClickHandling must be set to PostBack or CallBack.")]
        [Category("User actions")]
        public event TimeRangeDoubleClickEventHandler TimeRangeDoubleClick;

        [Description("Fires when a user clicks a menu item. MenuItem.Action must be set to PostBack or CallBack.")]
        [Category("User actions")]
        public event TimeRangeMenuClickEventHandler TimeRangeMenuClick;

        [Description("Fires when a user clicks a time cell or selects cells by mouse dragging. TimeRangeSelectedHandling must be set to PostBack or CallBack.")]
        [Category("User actions")]
        public event TimeRangeSelectedEventHandler TimeRangeSelected;

        /// <summary>
        /// Javascript code that is executed when the users selectes a time range.
        /// </summary>
        [Category("Events")]
        [Description("Javascript code that is executed when the users selectes a time range.")]
        [DefaultValue("alert(start.toString() + '\\n' + end.toString());")]
        public string TimeRangeSelectedJavaScript
        {
            // Every ViewState-backed property here reads null as "use the default". Storing null
            // therefore also yields the default text.
            get { return ViewState["TimeRangeSelectedJavaScript"] == null ? "alert(start.toString() + '\\n' + end.toString());" : (string) ViewState["TimeRangeSelectedJavaScript"]; }
            set { ViewState["TimeRangeSelectedJavaScript"] = value; }
        }

        /// <summary>
        /// Whether clicking a free-time slot should do a postback or run a javascript action. By default, it calls the javascript code specified in TimeRangeSelectedJavaScript property.
        /// </summary>
        [Category("Events")]
        [Description("Whether clicking a free-time slot should do a postback or run a javascript action. By default, it calls the javascript code specified in TimeRangeSelectedJavaScript property.")]
        [DefaultValue(TimeRangeSelectedHandling.Disabled)]
        public TimeRangeSelectedHandling TimeRangeSelectedHandling
        {
            get { return ViewState["TimeRangeSelectedHandling"] == null ? TimeRangeSelectedHandling.Disabled : (TimeRangeSelectedHandling) ViewState["TimeRangeSelectedHandling"]; }
            set { ViewState["TimeRangeSelectedHandling"] = value; }
        }

        // corner look
        /// <summary>
        /// Corner look: regular or rounded. Rounded corners are not supported in IE up to IE 8.
        /// </summary>
        [DefaultValue(CornerShape.Regular)]
        [Category("Appearance")]
        [Description("Corner look: regular or rounded. Rounded corners are not supported in IE up to IE 8.")]
        public CornerShape EventCorners
        {
            get { return ViewState["EventCorners"] == null ? CornerShape.Regular : (CornerShape) ViewState["EventCorners"]; }
            set { ViewState["EventCorners"] = value; }
        }

        /// <summary>
        /// Sorting expression for cell stacking mode, e.g. 'priority asc, name desc'.
        /// </summary>
        [Category("Data")]
        [Description("Sorting expression for cell stacking mode, e.g. 'priority asc, name desc'.")]
        public string EventSortExpression
        {
            get { return (string) ViewState["EventSortExpression"]; }
            set
            {
                // Validation happens before anything is stored. An invalid expression throws and
                // leaves both ViewState and SortFields unchanged, while "start asc, end desc"
                // passes and is parsed into SortFields.
                if (!SortExpression.IsValid(value))
                    throw new ArgumentException("Invalid EventSortExpression format. Valid example: \"start asc, end desc\"");

                SortFields = SortExpression.Parse(value);
                ViewState["EventSortExpression"] = value;
            }
        }


        /// <summary>
        /// Determines time range double click handling.
        /// </summary>
        [DefaultValue(UserActionHandling.Disabled)]
        [Category("Events")]
        [Description("Determines time range double click handling.")]
        public UserActionHandling TimeRangeDoubleClickHandling
        {
            get { return ViewState["TimeRangeDoubleClickHandling"] == null ? UserActionHandling.Disabled : (UserActionHandling) ViewState["TimeRangeDoubleClickHandling"]; }
            set { ViewState["TimeRangeDoubleClickHandling"] = value; }
        }

        /// <summary>
        /// Javascript code that is executed when the double clicks a selected time range.
        /// </summary>
        [Category("Events")]
        [Description("Javascript code that is executed when the double clicks a selected time range.")]
        [DefaultValue("alert(start.toString() + '\\n' + end.toString());")]
        public string TimeRangeDoubleClickJavaScript
        {
            get { return ViewState["TimeRangeDoubleClickJavaScript"] == null ? "alert(start.toString() + '\\n' + end.toString());" : (string) ViewState["TimeRangeDoubleClickJavaScript"]; }
            set { ViewState["TimeRangeDoubleClickJavaScript"] = value; }
        }

        /// <summary>
        /// Determines header click handling.
        /// </summary>
        [Category("Events")]
        [DefaultValue(UserActionHandling.Disabled)]
        [Description("Determines header click handling.")]
        public UserActionHandling HeaderClickHandling
        {
            get { return ViewState["HeaderClickHandling"] == null ? UserActionHandling.Disabled : (UserActionHandling) ViewState["HeaderClickHandling"]; }
            set { ViewState["HeaderClickHandling"] = value; }
        }

        /// <summary>
        /// Javascript code that is executed when the user clicks a day header.
        /// </summary>
        [DefaultValue("alert(day);")]
        [Category("Events")]
        [Description("Javascript code that is executed when the user clicks a day header.")]
        public string HeaderClickJavaScript
        {
            get { return ViewState["HeaderClickJavaScript"] == null ? "alert(day);" : (string) ViewState["HeaderClickJavaScript"]; }
            set { ViewState["HeaderClickJavaScript"] = value; }
        }

        /// <summary>
        /// Specifies action that should be performed after a user clicks the event.
        /// </summary>
        [Category("Events")]
        [Description("Specifies action that should be performed after a user clicks the event.")]
        [DefaultValue(EventClickHandlingEnum.Disabled)]
        public EventClickHandlingEnum EventClickHandling
        {
            get { return ViewState["EventClickHandling"] == null ? EventClickHandlingEnum.Disabled : (EventClickHandlingEnum) ViewState["EventClickHandling"]; }
            set { ViewState["EventClickHandling"] = value; }
        }

        /// <summary>
        /// Specifies action that should be performed after a user double-clicks the event.
        /// </summary>
        [DefaultValue(EventClickHandlingEnum.Disabled)]
        [Category("Events")]
        [Description("Specifies action that should be performed after a user double-clicks the event.")]
        public EventClickHandlingEnum EventDoubleClickHandling
        {
            get { return ViewState["EventDoubleClickHandling"] == null ? EventClickHandlingEnum.Disabled : (EventClickHandlingEnum) ViewState["EventDoubleClickHandling"]; }
            set { ViewState["EventDoubleClickHandling"] = value; }
        }

        /// <summary>
        /// The command that will be passed to Command event during automatic refresh.
        /// </summary>
        [DefaultValue("refresh")]
        [Category("Behavior")]
        [Description("The command that will be passed to Command event during automatic refresh.")]
        public string AutoRefreshCommand
        {
            get { return (ViewState["AutoRefreshCommand"] == null) ? "refresh" : (string) ViewState["AutoRefreshCommand"]; }
            set { ViewState["AutoRefreshCommand"] = value; }
        }

        /// <summary>
        /// Enables the AutoRefresh feature.
        /// </summary>
        [Category("Behavior")]
        [Description("Enables the AutoRefresh feature.")]
        [DefaultValue(false)]
        public bool AutoRefreshEnabled
        {
            get { return ViewState["AutoRefreshEnabled"] == null ? false : (bool) ViewState["AutoRefreshEnabled"]; }
            set { ViewState["AutoRefreshEnabled"] = value; }
        }

        /// <summary>
        /// Auto-refresh interval in seconds. Minimum 10 seconds.
        /// </summary>
        [DefaultValue(60)]
        [Category("Behavior")]
        [Description("Auto-refresh interval in seconds. Minimum 10 seconds.")]
        public int AutoRefreshInterval
        {
            // The default of 60 applies when nothing is stored. The setter rejects anything below
            // 10: 9 throws, 10 is stored.
            get { return (ViewState["AutoRefreshInterval"] == null) ? 60 : (int) ViewState["AutoRefreshInterval"]; }
            set
            {
                if (value < 10)
                {
                    throw new ArgumentException("The minimum AutoRefreshInterval value is 10.");
                }
                ViewState["AutoRefreshInterval"] = value;
            }
        }

        /// <summary>
        /// Maximum auto-refresh count (after inactivity).
        /// </summary>
        [DefaultValue(20)]
        [Category("Behavior")]
        [Description("Maximum auto-refresh count (after inactivity).")]
        public int AutoRefreshMaxCount
        {
            // The stored count must be at least 1. Zero or a negative value throws, and the
            // default of 20 applies when nothing is stored.
            get { return (ViewState["AutoRefreshMaxCount"] == null) ? 20 : (int) ViewState["AutoRefreshMaxCount"]; }
            set
            {
                if (value < 1)
                {
                    throw new ArgumentException("The minimum AutoRefreshMaxCount value is 1.");
                }
                ViewState["AutoRefreshMaxCount"] = value;
            }
        }

        /// <summary>
        /// The JavaScript code that will be executed after rendering an event on the client side.
        /// </summary>
        [Category("Events")]
        [Description("The JavaScript code that will be executed after rendering an event on the client side. Two variables are available: e (Event object), div (event DIV element).")]
        public string AfterEventRenderJavaScript
        {
            get { return ViewState["AfterEventRenderJavaScript"] == null ? null : (string) ViewState["AfterEventRenderJavaScript"]; }
            set { ViewState["AfterEventRenderJavaScript"] = value; }
        }

        /// <summary>
        /// The JavaScript code that will be executed after client-side rendering is finished.
        /// </summary>
        [Category("Events")]
        [Description("The JavaScript code that will be executed after client-side rendering is finished (initial, after PostBack, or CallBack).")]
        public string AfterRenderJavaScript
        {
            get { return ViewState["AfterRenderJavaScript"] == null ? null : (string) ViewState["AfterRenderJavaScript"]; }
            set { ViewState["AfterRenderJavaScript"] = value; }
        }

        /// <summary>
        /// Header background color.
        /// </summary>
        [TypeConverter(typeof (WebColorConverter))]
        [Category("Appearance")]
        [Description("Header background color.")]
        public Color HeaderBackColor
        {
            get { return ViewState["HeaderBackColor"] == null ? ColorTranslator.FromHtml("#ECE9D8") : (Color) ViewState["HeaderBackColor"]; }
            set { ViewState["HeaderBackColor"] = value; }
        }

        /// <summary>
        /// Background color of Saturday and Sunday.
        /// </summary>
        [DefaultValue("#FFF4BC")]
        [TypeConverter(typeof (WebColorConverter))]
        [Category("Appearance")]
        [Description("Background color of Saturday and Sunday.")]
        public Color NonBusinessBackColor
        {
            get { return ViewState["NonBusinessBackColor"] == null ? ColorTranslator.FromHtml("#FFF4BC") : (Color) ViewState["NonBusinessBackColor"]; }
            set { ViewState["NonBusinessBackColor"] = value; }
        }

        /// <summary>
        /// Allows selecting multiple events (using Ctrl + click).
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(true)]
        [Description("Allows selecting multiple events (using Ctrl + click).")]
        public bool AllowMultiSelect
        {
            // The null check short-circuits, so a missing value reads as true. Only a stored false
            // disables multi-select.
            get { return ViewState["AllowMultiSelect"] == null || (bool) ViewState["AllowMultiSelect"]; }
            set { ViewState["AllowMultiSelect"] = value; }
        }

        /// <summary>
        /// Header height in pixels.
        /// </summary>
        [Category("Layout")]
        [DefaultValue(20)]
        [Description("Header height in pixels.")]
        public int HeaderHeight
        {
            get { return (ViewState["HeaderHeight"] == null) ? 20 : (int) ViewState["HeaderHeight"]; }
            set { ViewState["HeaderHeight"] = value; }
        }

        /// <summary>
        /// Determines the action to be executed after a user moves an event. If set to Disabled moving is not enabled  on the client side.
        /// </summary>
        [Category("Events")]
        [DefaultValue(UserActionHandling.Disabled)]
        [Description("Determines the action to be executed after a user moves an event. If set to Disabled moving is not enabled  on the client side.")]
        public UserActionHandling EventMoveHandling
        {
            get { return ViewState["EventMoveHandling"] == null ? UserActionHandling.Disabled : (UserActionHandling) ViewState["EventMoveHandling"]; }
            set { ViewState["EventMoveHandling"] = value; }
        }

        /// <summary>
        /// Determines the action to be executed after a user resizes an event. If set to Disabled resizing is not enabled on the client side.
        /// </summary>
        [Category("Events")]
        [DefaultValue(UserActionHandling.Disabled)]
        [Description("Determines the action to be executed after a user resizes an event. If set to Disabled resizing is not enabled on the client side.")]
        public UserActionHandling EventResizeHandling
        {
            get { return ViewState["EventResizeHandling"] == null ? UserActionHandling.Disabled : (UserActionHandling) ViewState["EventResizeHandling"]; }
            set { ViewState["EventResizeHandling"] = value; }
        }

        /// <summary>
        /// Color of the cell header font.
        /// </summary>
        [Category("Appearance")]
        [Description("Color of the cell header font.")]
        [TypeConverter(typeof (WebColorConverter))]
        public Color CellHeaderFontColor
        {
            get { return ViewState["CellHeaderFontColor"] == null ? ColorTranslator.FromHtml("#000000") : (Color) ViewState["CellHeaderFontColor"]; }
            set { ViewState["CellHeaderFontColor"] = value; }
        }

        /// <summary>
        /// Font size of the cell header, e.g. "10pt".
        /// </summary>
        [DefaultValue("10pt")]
        [Category("Appearance")]
        [Description("Font size of the cell header, e.g. \"10pt\".")]
        public string CellHeaderFontSize
        {
            get { return ViewState["CellHeaderFontSize"] == null ? "10pt" : (string) ViewState["CellHeaderFontSize"]; }
            set { ViewState["CellHeaderFontSize"] = value; }
        }

        /// <summary>
        /// Cell header background color.
        /// </summary>
        [TypeConverter(typeof (WebColorConverter))]
        [Category("Appearance")]
        [Description("Cell header background color.")]
        public Color CellHeaderBackColor
        {
            get { return ViewState["CellHeaderBackColor"] == null ? Color.Empty : (Color) ViewState["CellHeaderBackColor"]; }
            set { ViewState["CellHeaderBackColor"] = value; }
        }

        /// <summary>
        /// Font family of the cell header text, e.g. "Tahoma".
        /// </summary>
        [DefaultValue("Tahoma")]
        [Category("Appearance")]
        [Description("Font family of the cell header text, e.g. \"Tahoma\".")]
        public string CellHeaderFontFamily
        {
            get { return ViewState["CellHeaderFontFamily"] == null ? "Tahoma" : (string) ViewState["CellHeaderFontFamily"]; }
            set { ViewState["CellHeaderFontFamily"] = value; }
        }

        /// <summary>
        /// Cell header height in pixels.
        /// </summary>
        [DefaultValue(16)]
        [Category("Layout")]
        [Description("Cell header height in pixels.")]
        public int CellHeaderHeight
        {
            get { return (ViewState["CellHeaderHeight"] == null) ? 16 : (int) ViewState["CellHeaderHeight"]; }
            set { ViewState["CellHeaderHeight"] = value; }
        }

        /// <summary>
        /// JavaScript instance name on the client side. If it is not specified the control ClientID will be used.
        /// </summary>
        [Description("JavaScript instance name on the client side. If it is not specified the control ClientID will be used.")]
        public string ClientObjectName
        {
            get
            {
                // Fallback order is an explicitly stored non-empty name, then null in the
                // designer, then ClientID. Assigning an empty string therefore also ends up using
                // ClientID at run time.
                if (!string.IsNullOrEmpty(ViewState["ClientObjectName"] as string))
                    return (string) ViewState["ClientObjectName"];
                if (DesignMode)
                    return null;
                return ClientID;
            }
            set { ViewState["ClientObjectName"] = value; }
        }


        /// <summary>
        /// Color of the column header font.
        /// </summary>
        [TypeConverter(typeof (WebColorConverter))]
        [Category("Appearance")]
        [Description("Color of the column header font.")]
        public Color HeaderFontColor
        {
            get { return ViewState["HeaderFontColor"] == null ? ColorTranslator.FromHtml("#000000") : (Color) ViewState["HeaderFontColor"]; }
            set { ViewState["HeaderFontColor"] = value; }
        }

        /// <summary>
        /// Font size of the column header, e.g. "10pt".
        /// </summary>
        [Category("Appearance")]
        [DefaultValue("10pt")]
        [Description("Font size of the column header, e.g. \"10pt\".")]
        public string HeaderFontSize
        {
            get { return ViewState["HeaderFontSize"] == null ? "10pt" : (string) ViewState["HeaderFontSize"]; }
            set { ViewState["HeaderFontSize"] = value; }
        }

        /// <summary>
        /// Font family of the event text, e.g. "Tahoma".
        /// </summary>
        [Category("Appearance")]
        [Description("Font family of the event text, e.g. \"Tahoma\".")]
        [DefaultValue("Tahoma")]
        public string HeaderFontFamily
        {
            get { return ViewState["HeaderFontFamily"] == null ? "Tahoma" : (string) ViewState["HeaderFontFamily"]; }
            set { ViewState["HeaderFontFamily"] = value; }
        }

        /// <summary>
        /// ID of the advanced tooltip control (DayPilotBubble) that will be used for calendar events.
        /// </summary>
        [Category("ToolTips")]
        [Description("ID of the advanced tooltip control (DayPilotBubble) that will be used for calendar events.")]
        [IDReferenceProperty(typeof(DayPilotBubble))]
        [TypeConverter(typeof(BubbleControlConverter))]
        public string BubbleID
        {
            get { return ViewState["BubbleID"] == null ? null : (string)ViewState["BubbleID"]; }
            set { ViewState["BubbleID"] = value; }
        }


        /// <summary>
        /// Javascript code that is executed when the user double-clicks an event.
        /// </summary>
        [Category("Events")]
        [Description("Javascript code that is executed when the user double-clicks an event.")]
        [DefaultValue("alert('Event with id ' + e.value() + ' double-clicked.')")]
        public string EventDoubleClickJavaScript
        {
            get { return (ViewState["EventDoubleClickJavaScript"] == null) ? "alert('Event with id ' + e.value() + ' double-clicked.')" : (string) ViewState["EventDoubleClickJavaScript"]; }
            set { ViewState["EventDoubleClickJavaScript"] = value; }
        }

        public DayPilotMonthCallBack CallBack
        {
            // Creates the DayPilotMonthCallBack on first access and returns the same instance
            // afterwards.
            get { return _callBack ?? (_callBack = new DayPilotMonthCallBack(this)); }
        }

        /// <summary>
        /// Javascript code that is executed on error during AJAX callback.
        /// </summary>
        [Category("Events")]
        [DefaultValue("alert('An exception was thrown in the server-side event handler:\\n\\n' + result.substring(result.indexOf('$$$')+3));")]
        [Description("Javascript code that is executed on error during AJAX callback.")]
        public string CallBackErrorJavaScript
        {
            get { return (ViewState["CallBackErrorJavaScript"] == null) ? "alert('An exception was thrown in the server-side event handler:\\n\\n' + result.substring(result.indexOf('$$$')+3));" : (string) ViewState["CallBackErrorJavaScript"]; }
            set { ViewState["CallBackErrorJavaScript"] = value; }
        }

        [Browsable(false)]
        public JsonData ClientState
        {
            // While no client state has arrived, each read returns a new empty JsonData, so
            // changes made to that object are not kept. After ExecuteEventJson it returns the
            // client's object, which GetCallbackResult sends back.
            get { return _clientState ?? new JsonData(); }
        }

        internal string CallBackMessage
        {
            // Read-only view of the message set by UpdateWithMessage.
            get { return _callbackMessage; }
        }

        /// <summary>
        /// Background color of the day cell (it may not be visible because there are events inside).
        /// </summary>
        public override Color BackColor
        {
            // Overrides the base style color with a value kept only in ViewState. GetCells uses it
            // for business days and NonBusinessBackColor for weekends, and the designer table uses
            // it for every cell.
            get { return ViewState["BackColor"] == null ? ColorTranslator.FromHtml("#FFFFD5") : (Color) ViewState["BackColor"]; }
            set { ViewState["BackColor"] = value; }
        }

        /// <summary>
        /// Border color.
        /// </summary>
        [Category("Appearance")]
        [TypeConverter(typeof (WebColorConverter))]
        [Description("Border color.")]
        public override Color BorderColor
        {
            get { return ViewState["BorderColor"] == null ? ColorTranslator.FromHtml("black") : (Color) ViewState["BorderColor"]; }
            set { ViewState["BorderColor"] = value; }
        }

        /// <summary>
        /// ID of the DayPilotMenu that will be used for context menu. If no ID is specified, the context menu will be disabled.
        /// </summary>
        [Category("Behavior")]
        [Description("ID of the DayPilotMenu that will be used for context menu. If no ID is specified, the context menu will be disabled.")]
        [IDReferenceProperty(typeof (DayPilotMenu))]
        [TypeConverter(typeof (MenuControlConverter))]
        public string ContextMenuID
        {
            get { return ViewState["ContextMenuID"] == null ? null : (string) ViewState["ContextMenuID"]; }
            set { ViewState["ContextMenuID"] = value; }
        }

        /// <summary>
        /// ID of the DayPilotMenu that will be used for context menu on time range selection. If no ID is specified, the context menu will be disabled.
        /// </summary>
        [Category("Behavior")]
        [Description("ID of the DayPilotMenu that will be used for context menu on time range selection. If no ID is specified, the context menu will be disabled.")]
        [IDReferenceProperty(typeof (DayPilotMenu))]
        [TypeConverter(typeof (MenuControlConverter))]
        public string ContextMenuSelectionID
        {
            get { return ViewState["ContextMenuSelectionID"] == null ? null : (string) ViewState["ContextMenuSelectionID"]; }
            set { ViewState["ContextMenuSelectionID"] = value; }
        }

        /// <summary>
        /// Disabled. Use CssClassPrefix instead.
        /// </summary>
        [Obsolete("Disabled. Use CssClassPrefix instead.")]
        [Browsable(false)]
        public override string CssClass
        {
            get { return (string) ViewState["CssClass"]; }
            set { ViewState["CssClass"] = value; }
        }

        /// <summary>
        /// Specifies the prefix of the CSS classes that contain style definitions for the elements of this control.
        /// </summary>
        [Category("Appearance")]
        [Description("Specifies the prefix of the CSS classes that contain style definitions for the elements of this control.")]
        public string CssClassPrefix
        {
            get { return (string) ViewState["CssClassPrefix"]; }
            set { ViewState["CssClassPrefix"] = value; }
        }

        /// <summary>
        /// Whether to ignore all style properties. Only CSS styling will be used.
        /// </summary>
        [DefaultValue(false)]
        [Category("Appearance")]
        [Description("Whether to ignore all style properties. Only CSS styling will be used.")]
        public bool CssOnly
        {
            get { return ViewState["CssOnly"] == null ? false : (bool) ViewState["CssOnly"]; }
            set { ViewState["CssOnly"] = value; }
        }

        /// <summary>
        /// The name of the column that contains the event ending date and time (must be convertible to DateTime).
        /// </summary>
        [Category("Data")]
        [Description("The name of the column that contains the event ending date and time (must be convertible to DateTime).")]
        public string DataEndField
        {
            get { return _dataEndField; }
            set
            {
                _dataEndField = value;
                // Once the control is initialized, changing a column name marks it as needing data
                // binding again, so the next binding pass uses the new column.
                if (Initialized)
                    OnDataPropertyChanged();
            }
        }


        /// <summary>
        /// Name of the data source field that contains recurrence information string.
        /// </summary>
        [Category("Data")]
        [Description("Name of the data source field that contains recurrence information string.")]
        public string DataRecurrenceField
        {
            get { return _dataRecurrenceField; }
            set
            {
                _dataRecurrenceField = value;
                if (Initialized)
                    OnDataPropertyChanged();
            }
        }

        /// <summary>
        /// Names of the data source fields (comma separated) that contain custom event data.
        /// </summary>
        [Category("Data")]
        [Description("Names of the data source fields (comma separated) that contain custom event data.")]
        public string DataServerTagFields
        {
            get { return _dataServerTagFields; }
            set
            {
                _dataServerTagFields = value;
                if (Initialized)
                    OnDataPropertyChanged();
            }
        }

        /// <summary>
        /// The name of the column that contains the event starting date and time (must be convertible to DateTime).
        /// </summary>
        [Category("Data")]
        [Description("The name of the column that contains the event starting date and time (must be convertible to DateTime).")]
        public string DataStartField
        {
            get { return _dataStartField; }
            set
            {
                _dataStartField = value;
                if (Initialized)
                    OnDataPropertyChanged();
            }
        }

        /// <summary>
        /// Names of the data source fields (comma separated) that contain custom event data.
        /// </summary>
        [Category("Data")]
        [Description("Names of the data source fields (comma separated) that contain custom event data.")]
        public string DataTagFields
        {
            get { return _dataTagFields; }
            set
            {
                _dataTagFields = value;
                // Parsed immediately and stored in ViewState, so TagFields survives postbacks
                // although _dataTagFields itself is a plain field. For example, " a, b " becomes
                // the two entries "a" and "b".
                ViewState["TagFields"] = LoadTagFields(_dataTagFields);
                
                if (Initialized)
                    OnDataPropertyChanged();
            }
        }


        /// <summary>
        /// The name of the column that contains the name of an event.
        /// </summary>
        [Category("Data")]
        [Description("The name of the column that contains the name of an event.")]
        public string DataTextField
        {
            get { return _dataTextField; }
            set
            {
                _dataTextField = value;
                if (Initialized)
                    OnDataPropertyChanged();
            }
        }


        /// <summary>
        /// The name of the column that contains the primary key. The primary key will be used for rendering the custom JavaScript actions.
        /// </summary>
        [Category("Data")]
        [Description("The name of the column that contains the primary key. The primary key will be used for rendering the custom JavaScript actions.")]
        public string DataValueField
        {
            get { return _dataValueField; }
            set
            {
                _dataValueField = value;
                if (Initialized)
                    OnDataPropertyChanged();
            }
        }

        /// <summary>
        /// Whether the files will be included statically
        /// </summary>
        [DefaultValue(false)]
        [Description("Whether the resources (.js and image files) should be loaded statically (from a directory specified in ResourcesPath.")]
        public bool ResourcesStatic
        {
            get { return ViewState["ResourcesStatic"] == null ? false : (bool) ViewState["ResourcesStatic"]; }
            set { ViewState["ResourcesStatic"] = value; }
        }

        /// <summary>
        /// The directory that contains static files (will be processed using ResolveUrl()).
        /// </summary>
        [Description("The directory that contains static files (will be processed using ResolveUrl()).")]
        public string ResourcesPath
        {
            get { return (string) ViewState["ResourcesPath"]; }
            set { ViewState["ResourcesPath"] = value; }
        }

        /// <summary>
        /// Event background color.
        /// </summary>
        [Category("Appearance")]
        [Description("Event background color.")]
        [TypeConverter(typeof (WebColorConverter))]
        public Color EventBackColor
        {
            get { return (ViewState["EventBackColor"] == null) ? ColorTranslator.FromHtml("white") : (Color) ViewState["EventBackColor"]; }
            set { ViewState["EventBackColor"] = value; }
        }

        /// <summary>
        /// Alignment of the event text.
        /// </summary>
        [DefaultValue(1)]
        [Category("Behavior")]
        [Description("Alignment of the event text.")]
        public TextAlignment EventTextAlignment
        {
            get { return ViewState["EventTextAlignment"] == null ? TextAlignment.Center : (TextAlignment) ViewState["EventTextAlignment"]; }
            set { ViewState["EventTextAlignment"] = value; }
        }

        /// <summary>
        /// Left indent of the event text in pixels. Applies only when EventTextAlignment='Left' and EventStartTime='true'.
        /// </summary>
        [DefaultValue(50)]
        [Category("Behavior")]
        [Description("Left indent of the event text in pixels. Applies only when EventTextAlignment='Left' and EventStartTime='true'.")]
        public int EventTextLeftIndent
        {
            get { return (ViewState["EventTextLeftIndent"] == null) ? 50 : (int) ViewState["EventTextLeftIndent"]; }
            set { ViewState["EventTextLeftIndent"] = value; }
        }

        /// <summary>
        /// Event border color.
        /// </summary>
        [Category("Appearance")]
        [Description("Event border color.")]
        [TypeConverter(typeof (WebColorConverter))]
        public Color EventBorderColor
        {
            get { return (ViewState["EventBorderColor"] == null) ? ColorTranslator.FromHtml("black") : (Color) ViewState["EventBorderColor"]; }
            set { ViewState["EventBorderColor"] = value; }
        }


        /// <summary>
        /// Javascript code that is executed when the user clicks an event.
        /// </summary>
        [Category("Events")]
        [Description("Javascript code that is executed when the user clicks an event.")]
        [DefaultValue("alert('Event with id ' + e.value() + ' clicked.')")]
        public string EventClickJavaScript
        {
            get { return (ViewState["EventClickJavaScript"] == null) ? "alert('Event with id ' + e.value() + ' clicked.')" : (string) ViewState["EventClickJavaScript"]; }
            set { ViewState["EventClickJavaScript"] = value; }
        }

        /// <summary>
        /// Javascript code that is executed when the user clicks an event with a right mouse button.
        /// </summary>
        [Category("Events")]
        [Description("Javascript code that is executed when the user clicks an event.")]
        [DefaultValue("alert('Event with id ' + e.value() + ' clicked.')")]
        public string EventRightClickJavaScript
        {
            get { return (ViewState["EventRightClickJavaScript"] == null) ? "alert('Event with id ' + e.value() + ' clicked.')" : (string) ViewState["EventRightClickJavaScript"]; }
            set { ViewState["EventRightClickJavaScript"] = value; }
        }

        /// <summary>
        /// Specifies action that should be performed after a user clicks the event.
        /// </summary>
        [Category("Events")]
        [Description("Specifies action that should be performed after a user clicks the event.")]
        [DefaultValue(EventRightClickHandlingEnum.ContextMenu)]
        public EventRightClickHandlingEnum EventRightClickHandling
        {
            get { return ViewState["EventRightClickHandling"] == null ? EventRightClickHandlingEnum.ContextMenu : (EventRightClickHandlingEnum) ViewState["EventRightClickHandling"]; }
            set { ViewState["EventRightClickHandling"] = value; }

        }


        /// <summary>
        /// Event height in pixels.
        /// </summary>
        [Category("Layout")]
        [DefaultValue(16)]
        [Description("Event height in pixels.")]
        public int EventHeight
        {
            get { return (ViewState["EventHeight"] == null) ? 16 : (int) ViewState["EventHeight"]; }
            set { ViewState["EventHeight"] = value; }
        }

        /// <summary>
        /// Javascript function that is executed when a users moves an event.
        /// </summary>
        [DefaultValue("alert('Event with id ' + e.value() + ' was moved.');")]
        [Category("Events")]
        [Description("Javascript function that is executed when a users moves an event.")]
        public string EventMoveJavaScript
        {
            get { return (ViewState["EventMoveJavaScript"] == null) ? "alert('Event with id ' + e.value() + ' was moved.');" : (string) ViewState["EventMoveJavaScript"]; }
            set { ViewState["EventMoveJavaScript"] = value; }
        }

        /// <summary>
        /// Javascript function that is executed when a users resizes an event.
        /// </summary>
        [Category("Events")]
        [Description("Javascript function that is executed when a users moves an event.")]
        [DefaultValue("alert('Event with id ' + e.value() + ' was resized.');")]
        public string EventResizeJavaScript
        {
            get { return (ViewState["EventResizeJavaScript"] == null) ? "alert('Event with id ' + e.value() + ' was resized.');" : (string) ViewState["EventResizeJavaScript"]; }
            set { ViewState["EventResizeJavaScript"] = value; }
        }

        /// <summary>
        /// Specifies action that should be performed after a user selects the event.
        /// </summary>
        [Category("Events")]
        [DefaultValue(UserActionHandling.Disabled)]
        [Description("Specifies action that should be performed after a user selects the event.")]
        public UserActionHandling EventSelectHandling
        {
            get { return ViewState["EventSelectHandling"] == null ? UserActionHandling.Disabled : (UserActionHandling) ViewState["EventSelectHandling"]; }
            set { ViewState["EventSelectHandling"] = value; }
        }

        /// <summary>
        /// Javascript code that is executed when the user selects an event.
        /// </summary>
        [DefaultValue("alert('Event selected.')")]
        [Category("Events")]
        [Description("Javascript code that is executed when the user selects an event.")]
        public string EventSelectJavaScript
        {
            get { return (ViewState["EventSelectJavaScript"] == null) ? "alert('Event selected.')" : (string) ViewState["EventSelectJavaScript"]; }
            set { ViewState["EventSelectJavaScript"] = value; }
        }

        /// <summary>
        /// Event stacking context: row or cell.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(StackingMode.Row)]
        [Description("Event stacking context: row or cell.")]
        public StackingMode EventStackingMode
        {
            get { return (ViewState["EventStackingMode"] == null) ? (StackingMode.Row) : (StackingMode) ViewState["EventStackingMode"]; }
            set { ViewState["EventStackingMode"] = value; }
        }

        /// <summary>
        /// Show the event start time?
        /// </summary>
        [DefaultValue(true)]
        [Category("Behavior")]
        [Description("Show the event start time?")]
        public bool EventStartTime
        {
            get { return ViewState["EventStartTime"] == null || (bool) ViewState["EventStartTime"]; }
            set { ViewState["EventStartTime"] = value; }
        }

        /// <summary>
        /// Show the event end time?
        /// </summary>
        [DefaultValue(true)]
        [Category("Behavior")]
        [Description("Show the event end time?")]
        public bool EventEndTime
        {
            get { return ViewState["EventEndTime"] == null || (bool) ViewState["EventEndTime"]; }
            set { ViewState["EventEndTime"] = value; }
        }


        /// <summary>
        /// Color of the event font.
        /// </summary>
        [Category("Appearance")]
        [Description("Color of the event font.")]
        [TypeConverter(typeof (WebColorConverter))]
        public Color EventFontColor
        {
            get { return ViewState["EventFontColor"] == null ? ColorTranslator.FromHtml("#000000") : (Color) ViewState["EventFontColor"]; }
            set { ViewState["EventFontColor"] = value; }
        }

        /// <summary>
        /// Font family of the event text, e.g. "Tahoma".
        /// </summary>
        [Category("Appearance")]
        [Description("Font family of the event text, e.g. \"Tahoma\".")]
        [DefaultValue("Tahoma")]
        public string EventFontFamily
        {
            get { return ViewState["EventFontFamily"] == null ? "Tahoma" : (string) ViewState["EventFontFamily"]; }
            set { ViewState["EventFontFamily"] = value; }
        }


        /// <summary>
        /// Font size of the event text, e.g. "8pt".
        /// </summary>
        [Category("Appearance")]
        [DefaultValue("11px")]
        [Description("Font size of the event text, e.g. \"8pt\".")]
        public string EventFontSize
        {
            get { return ViewState["EventFontSize"] == null ? "11px" : (string) ViewState["EventFontSize"]; }
            set { ViewState["EventFontSize"] = value; }
        }

        /// <summary>
        /// Color of the event time font.
        /// </summary>
        [Category("Appearance")]
        [Description("Color of the event time font.")]
        [TypeConverter(typeof (WebColorConverter))]
        public Color EventTimeFontColor
        {
            get { return ViewState["EventTimeFontColor"] == null ? ColorTranslator.FromHtml("gray") : (Color) ViewState["EventTimeFontColor"]; }
            set { ViewState["EventTimeFontColor"] = value; }
        }

        /// <summary>
        /// Font family of the event time, e.g. "Tahoma".
        /// </summary>
        [Category("Appearance")]
        [Description("Font family of the event time, e.g. \"Tahoma\".")]
        [DefaultValue("Tahoma")]
        public string EventTimeFontFamily
        {
            get { return ViewState["EventTimeFontFamily"] == null ? "Tahoma" : (string) ViewState["EventTimeFontFamily"]; }
            set { ViewState["EventTimeFontFamily"] = value; }
        }

        /// <summary>
        /// Font size of the event time, e.g. "8pt".
        /// </summary>
        [Category("Appearance")]
        [Description("Font size of the event time, e.g. \"8pt\".")]
        [DefaultValue("8pt")]
        public string EventTimeFontSize
        {
            get { return ViewState["EventTimeFontSize"] == null ? "8pt" : (string) ViewState["EventTimeFontSize"]; }
            set { ViewState["EventTimeFontSize"] = value; }
        }

        /// <summary>
        /// Show text over time if there is not enough space?
        /// </summary>
        [DefaultValue(Layer.Floats)]
        [Category("Behavior")]
        [Description("Show text over time if there is not enough space?")]
        public Layer EventTextLayer
        {
            get { return ViewState["EventTextLayer"] == null ? Layer.Floats : (Layer) ViewState["EventTextLayer"]; }
            set { ViewState["EventTextLayer"] = value; }
        }

        internal DateTime FirstDay
        {
            get
            {
                // Month view anchors on the first day of StartDate's month, Weeks view on
                // StartDate itself. In both cases the grid then starts on the configured first day
                // of that week.
                DateTime start = ViewType == ViewTypeEnum.Month ? FirstDayOfMonth : StartDate;
                DateTime firstDay = GetFirstDayOfWeek(start);

                // Without weekends, a first row whose weekdays all belong to the previous month
                // would show none of this month's days, so it is skipped. Example: weeks start
                // Monday and the month begins on a Saturday. The week's Monday is in the previous
                // month, and its last weekday, the Friday, is the previous month's last day, so
                // the grid starts on the following Monday.
                if (!ShowWeekend)
                {
                    DateTime previousMonth = FirstDayOfMonth.AddMonths(-1);
                    DateTime lastDayOfWeek = firstDay.AddDays(6);
                    // Walks back from the week's seventh day over Saturday and Sunday to reach the
                    // last weekday shown in that first row.
                    for (; IsWeekend(lastDayOfWeek); lastDayOfWeek = lastDayOfWeek.AddDays(-1))
                    {
                    }
                    // Only the month numbers are compared, and previousMonth is derived from
                    // FirstDayOfMonth in both view types.
                    if (lastDayOfWeek.Month == previousMonth.Month)
                    {
                        firstDay = firstDay.AddDays(7);
                    }
                }
                return firstDay;
            }
        }

        internal DateTime FirstDayOfMonth
        {
            // Midnight of the first day of StartDate's month. The day part of StartDate is
            // ignored.
            get { return new DateTime(StartDate.Year, StartDate.Month, 1); }
        }

        /// <summary>
        /// Inner border color.
        /// </summary>
        [TypeConverter(typeof (WebColorConverter))]
        [Category("Appearance")]
        [Description("Inner border color.")]
        public Color InnerBorderColor
        {
            get { return ViewState["InnerBorderColor"] == null ? ColorTranslator.FromHtml("#cccccc") : (Color) ViewState["InnerBorderColor"]; }
            set { ViewState["InnerBorderColor"] = value; }
        }

        internal bool IsBeforeCellRenderHandler
        {
            // These flags let GetCallbackResult and GetHeaders skip computing and hashing cells or
            // headers when no handler could customize them.
            get { return BeforeCellRender != null; }
        }

        internal bool IsBeforeEventRenderHandler
        {
            get { return BeforeEventRender != null; }
        }

        internal bool IsBeforeHeaderRenderHandler
        {
            get { return BeforeHeaderRender != null; }
        }


        /// <summary>
        /// Minimum height of the day cell in pixels. It will be extended if needed.
        /// </summary>
        [DefaultValue(100)]
        [Description("Minimum height of the day cell in pixels. It will be extended if needed.")]
        public int MinCellHeight
        {
            get { return (ViewState["MinCellHeight"] == null) ? 100 : (int) ViewState["MinCellHeight"]; }
            set { ViewState["MinCellHeight"] = value; }
        }

        /// <summary>
        /// URL of the image that indicates a recurring event.
        /// </summary>
        [Category("Appearance")]
        [Description("URL of the image that indicates a recurring event.")]
        public string RecurrentEventImage
        {
            get { return (string) ViewState["RecurrentEventImage"]; }
            set { ViewState["RecurrentEventImage"] = value; }
        }

        /// <summary>
        /// URL of the image that indicates a recurring event (exception from the series).
        /// </summary>
        [Category("Appearance")]
        [Description("URL of the image that indicates a recurring event (exception from the series).")]
        public string RecurrentEventExceptionImage
        {
            get { return (string) ViewState["RecurrentEventExceptionImage"]; }
            set { ViewState["RecurrentEventExceptionImage"] = value; }
        }

        /// <summary>
        /// The first day of week resolved from WeekStarts (Auto uses the current culture).
        /// </summary>
        public DayOfWeek ResolvedWeekStart
        {
            get
            {
                // Auto reads the culture of the current request thread, so the result can differ
                // between requests running under different cultures.
                switch (WeekStarts)
                {
                    case WeekStartsEnum.Sunday:
                        return DayOfWeek.Sunday;
                    case WeekStartsEnum.Monday:
                        return DayOfWeek.Monday;
                    case WeekStartsEnum.Tuesday:
                        return DayOfWeek.Tuesday;
                    case WeekStartsEnum.Wednesday:
                        return DayOfWeek.Wednesday;
                    case WeekStartsEnum.Thursday:
                        return DayOfWeek.Thursday;
                    case WeekStartsEnum.Friday:
                        return DayOfWeek.Friday;
                    case WeekStartsEnum.Saturday:
                        return DayOfWeek.Saturday;
                    case WeekStartsEnum.Auto:
                        return Thread.CurrentThread.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
                    default:
                        // Reached only for a stored value outside the declared enum members.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// The month to be shown (only year and month parts are significant). Default is DateTime.Today.
        /// </summary>
        [Category("Behavior")]
        [Description("The month to be shown (only year and month parts are significant). Default is DateTime.Today.")]
        public DateTime StartDate
        {
            // When nothing is stored, DateTime.Today is evaluated on each read, so the default
            // follows the server's current date.
            get { return ViewState["StartDate"] == null ? DateTime.Today : (DateTime) ViewState["StartDate"]; }
            // The setter drops the time of day, for example 14:30 on some day is stored as
            // midnight of that day. Month and year are taken from this value through
            // FirstDayOfMonth.
            set { ViewState["StartDate"] = new DateTime(value.Year, value.Month, value.Day); }
        }

        /// <summary>
        /// Whether to show the event start and end times.
        /// </summary>
        [Obsolete("Ignored. Use EventStartTime and EventEndTime instead.")]
        [Category("Appearance")]
        [Description("Whether to show the event start and end times.")]
        public bool ShowEventStartEnd
        {
            // Both accessors throw, so any read or assignment, including one from markup, fails
            // with NotSupportedException.
            get { throw new NotSupportedException("The ShowEventStartEnd property is no longer supported. Use EventStartTime and EventEndTime instead."); }
            set { throw new NotSupportedException("The ShowEventStartEnd property is no longer supported. Use EventStartTime and EventEndTime instead."); }
        }


        /// <summary>
        /// Determines whether the event tooltip is active.
        /// </summary>
        [DefaultValue(true)]
        [Category("Appearance")]
        [Description("Determines whether the event tooltip is active.")]
        public bool ShowToolTip
        {
            // A missing value reads as true, and only a stored false turns tooltips off.
            get { return ViewState["ShowToolTip"] == null || (bool) ViewState["ShowToolTip"]; }
            set { ViewState["ShowToolTip"] = value; }
        }


        /// <summary>
        /// Whether the calendar should contain weekends.
        /// </summary>
        [DefaultValue(true)]
        [Description("Whether the calendar should contain weekends.")]
        public bool ShowWeekend
        {
            // A missing value reads as true. Turning it off changes FirstDay, VisibleEnd,
            // GetRowCount, GetColCount, GetCells and GetHeaders together.
            get { return ViewState["ShowWeekend"] == null || (bool) ViewState["ShowWeekend"]; }
            set { ViewState["ShowWeekend"] = value; }
        }

        /// <summary>
        /// Type of the event shadow that is used for moving and resizing.
        /// </summary>
        [DefaultValue(ShadowType.Fill)]
        [Category("Behavior")]
        [Description("Type of the event shadow that is used for moving and resizing.")]
        public ShadowType Shadow
        {
            get { return ViewState["Shadow"] == null ? ShadowType.Fill : (ShadowType) ViewState["Shadow"]; }
            set { ViewState["Shadow"] = value; }
        }

        /// <summary>
        /// Whether the events should be stored in the ViewState.
        /// </summary>
        [Category("Behavior")]
        [Description("Whether the events should be stored in the ViewState.")]
        [DefaultValue(false)]
        public bool StoreEventsInViewState
        {
            // Switches Items between the request-only list and ViewState. With it on, bound events
            // survive postbacks without rebinding, and the Items setter writes every new list into
            // ViewState.
            get { return ViewState["StoreEventsInViewState"] == null ? false : (bool) ViewState["StoreEventsInViewState"]; }
            set { ViewState["StoreEventsInViewState"] = value; }
        }


        /// <summary>
        /// The time format that will be used for hour details inside events.
        /// </summary>
        [DefaultValue(TimeFormat.Auto)]
        [Category("Appearance")]
        [Description("The time format that will be used for hour details inside events.")]
        public TimeFormat TimeFormat
        {
            get { return (ViewState["TimeFormat"] == null) ? TimeFormat.Auto : (TimeFormat) ViewState["TimeFormat"]; }
            set { ViewState["TimeFormat"] = value; }
        }

        /// <summary>
        /// How many weeks (rows) to show. 'Month' will show a full month, 'Weeks' only the number of weeks specified using Weeks property.
        /// </summary>
        [Description("How many weeks (rows) to show. 'Month' will show a full month, 'Weeks' only the number of weeks specified using Weeks property.")]
        [DefaultValue(ViewTypeEnum.Month)]
        [Category("Behavior")]
        public ViewTypeEnum ViewType
        {
            get { return ViewState["ViewType"] == null ? ViewTypeEnum.Month : (ViewTypeEnum) ViewState["ViewType"]; }
            set { ViewState["ViewType"] = value; }
        }

        /// <summary>
        /// End of the visible range.
        /// </summary>
        [Browsable(false)]
        public DateTime VisibleEnd
        {
            get
            {
                // With weekends shown, the end is exclusive and aligned to whole weeks. For
                // example, 5 rows from a Monday start end 35 days later, on a Monday.
                if (ShowWeekend)
                {
                    return VisibleStart.AddDays(GetRowCount()*7);
                }
                // Weeks view without weekends: from a Monday start with Weeks = 2, 2*7-2 = 12 days
                // later is the Saturday of the second week, just past its last weekday.
                if (ViewType == ViewTypeEnum.Weeks)
                {
                    return VisibleStart.AddDays(Weeks*7 - 2);
                }

                // Month view without weekends finds the row holding the month's last visible
                // weekday. If that week starts on the last day itself and it is a weekend day, the
                // previous week is used.
                DateTime lastDayOfMonth = FirstDayOfMonth.AddMonths(1).AddDays(-1);
                DateTime weekStart = Week.FirstDayOfWeek(lastDayOfMonth, ResolvedWeekStart);
                if (weekStart == lastDayOfMonth && IsWeekend(weekStart))
                {
                    weekStart = weekStart.AddDays(-7);
                }

                // Skips any leading weekend days of that week, then adds 5 to land just past its
                // fifth weekday. Example with a Sunday week start and a month ending on a Sunday:
                // the previous Sunday, then Monday, then an exclusive end on Saturday.
                DateTime day = weekStart;
                for (; IsWeekend(day); day = day.AddDays(1))
                {
                }
                return day.AddDays(5);
            }
        }

        /// <summary>
        /// Start of the visible range.
        /// </summary>
        [Browsable(false)]
        public DateTime VisibleStart
        {
            // Same as FirstDay: the first day of the first rendered row, which PerformDataBinding
            // uses as the lower bound for events.
            get { return FirstDay; }
        }


        /// <summary>
        /// How many weeks (rows) to show. Only used for ViewType='Weeks'.
        /// </summary>
        [Category("Behavior")]
        [Description("How many weeks (rows) to show. Only used for ViewType='Weeks'.")]
        [DefaultValue(1)]
        public int Weeks
        {
            get { return (ViewState["Weeks"] == null) ? 1 : (int) ViewState["Weeks"]; }
            set { ViewState["Weeks"] = value; }
        }

        internal int WeekStartInt
        {
            get
            {
                // Maps the resolved week start to 0 for Sunday through 6 for Saturday.
                switch (ResolvedWeekStart)
                {
                    case DayOfWeek.Sunday:
                        return 0;
                    case DayOfWeek.Monday:
                        return 1;
                    case DayOfWeek.Tuesday:
                        return 2;
                    case DayOfWeek.Wednesday:
                        return 3;
                    case DayOfWeek.Thursday:
                        return 4;
                    case DayOfWeek.Friday:
                        return 5;
                    case DayOfWeek.Saturday:
                        return 6;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Width of the control (pixels and percentage values supported).
        /// </summary>
        [Description("Width of the control (pixels and percentage values supported).")]
        public override Unit Width
        {
            get { return ViewState["Width"] == null ? Unit.Percentage(100) : (Unit) ViewState["Width"]; }
            set
            {
                // Only pixel and percentage widths are accepted. Units such as em throw before
                // anything is stored, and a missing value reads as 100%.
                if (value.Type != UnitType.Pixel && value.Type != UnitType.Percentage)
                    throw new ArgumentException("Only pixel and percentage units are supported.");

                ViewState["Width"] = value;
            }
        }

        /// <summary>
        /// Determines the first day of week (Sunday/Monday/Auto).
        /// </summary>
        [Description("Determines the first day of week (Sunday/Monday/Auto).")]
        public WeekStartsEnum WeekStarts
        {
            get { return ViewState["WeekStarts"] == null ? WeekStartsEnum.Auto : (WeekStartsEnum) ViewState["WeekStarts"]; }
            set { ViewState["WeekStarts"] = value; }
        }

        /// <summary>
        /// Returns null for null or empty input, which callers treat as "no tag fields". Otherwise
        /// it splits on commas and trims each part, keeping empty entries such as the middle one in
        /// "a,,b".
        /// </summary>
        private string[] LoadTagFields(string spec)
        {
            if (string.IsNullOrEmpty(spec))
            {
                return null;
            }
            string[] tagFields = spec.Split(',');
            for (int i = 0; i < tagFields.Length; i++)
            {
                tagFields[i] = tagFields[i].Trim();
            }
            return tagFields;
        }

        internal string[] TagFields
        {
            // Parsed list stored by the DataTagFields setter. It is null until that setter runs
            // with a non-empty value.
            get { return (string[]) ViewState["TagFields"]; }
        }

        internal string[] ServerTagFields
        {
            // Recomputed from DataServerTagFields on every access instead of being read from
            // ViewState, so it reflects only the field's value in this request.
            get { return LoadTagFields(DataServerTagFields); }
        }

        internal ArrayList Items
        {
            get
            {
                // With StoreEventsInViewState on, the list comes from ViewState and is null until
                // a binding has stored one. Otherwise it is the per-request _items list.
                if (StoreEventsInViewState)
                    return (ArrayList) ViewState["Items"];

                return _items;
            }
            private set
            {
                // Writes the plain field in both modes, and also ViewState when storing there, so
                // the getter returns the new list either way.
                _items = value;
                if (StoreEventsInViewState)
                    ViewState["Items"] = _items;
            }
        }

        /// <summary>
        /// Checks only the keys present in the new table against the stored client hashes, and
        /// returns true if any pair differs. Example: the client reported cells hash X and the
        /// server now computes Y, so the reply becomes Full; all pairs equal gives Incremental. Two
        /// nulls count as equal.
        /// </summary>
        private bool DifferentHashes(Hashtable hashes)
        {
            bool result = false;

            foreach (String part in hashes.Keys)
            {
                if ((string) hashes[part] != (string) _hashes[part])
                {
                    result = true;
                }
            }
            return result;
        }

        private void ExecuteEventJson(string ea)
        {
            // The payload holds an "action" name, a "header" with the calendar's client-side
            // state, "data", and action-specific "parameters".
            JsonData parameters = SimpleJsonDeserializer.Deserialize(ea);

            JsonData header = parameters["header"];
            JsonData data = parameters["data"];
            JsonData actionParameters = parameters["parameters"];

            // StartDate is taken from the client before any handler runs, so handlers and the
            // rebuilt reply use the month the user is viewing.
            StartDate = (DateTime) header["startDate"];

            // The client's current selection replaces any server-side list, and GetCallbackResult
            // returns it again after the handler.
            SelectedEvents = EventInfo.ListFromJson(header["selected"]);
            _clientState = header["clientState"];
            // A fresh table replaces the old hashes on each request. The callBack entry comes from
            // the server's CallBack object at this point, while cells and headers are the values
            // the client reported.
            _hashes = new Hashtable();
            _hashes["callBack"] = CallBack.GetHash();
            _hashes["cells"] = (string) header["hashes"]["cells"];
            _hashes["headers"] = (string) header["hashes"]["headers"];

            string action = (string) parameters["action"];

            // Each case returns quietly when no handler is attached and otherwise raises its event
            // once, with Source set from Page.IsCallback.
            switch (action)
            {
                case "EventClick":
                    if (EventClick == null)
                        return;
                    EventClick(
                        this,
                        new EventClickEventArgs(actionParameters, data)
                            {
                                Source = Page.IsCallback ? EventSource.Callback : EventSource.PostBack
                            }
                        );
                    break;
                case "EventDoubleClick":
                    if (EventDoubleClick == null)
                        return;
                    EventDoubleClick(
                        this,
                        new EventClickEventArgs(actionParameters, data)
                            {
                                Source = Page.IsCallback ? EventSource.Callback : EventSource.PostBack
                            }
                        );
                    break;
                case "EventMove":
                    if (EventMove == null)
                        return;
                    EventMove(
                        this,
                        new EventMoveEventArgs(actionParameters, data)
                            {
                                Source = Page.IsCallback ? EventSource.Callback : EventSource.PostBack
                            }
                        );
                    break;
                case "EventResize":
                    if (EventResize == null)
                        return;
                    EventResize(
                        this,
                        new EventResizeEventArgs(actionParameters, data)
                            {
                                Source = Page.IsCallback ? EventSource.Callback : EventSource.PostBack
                            }
                        );
                    break;
                case "Command":
                    if (Command == null)
                        return;
                    Command(
                        this,
                        new CommandEventArgs(actionParameters, data)
                            {
                                Source = Page.IsCallback ? EventSource.Callback : EventSource.PostBack
                            }
                        );
                    break;
                case "EventRightClick":
                    if (EventRightClick == null)
                        return;
                    EventRightClick(
                        this,
                        new EventRightClickEventArgs(actionParameters, data)
                            {
                                Source = Page.IsCallback ? EventSource.Callback : EventSource.PostBack
                            }
                        );
                    break;
                case "EventSelect":
                    if (EventSelect == null)
                        return;
                    EventSelect(
                        this,
                        new EventSelectEventArgs(actionParameters, data)
                            {
                                Source = Page.IsCallback ? EventSource.Callback : EventSource.PostBack
                            }
                        );
                    break;
                case "EventMenuClick":
                    if (EventMenuClick == null)
                        return;
                    EventMenuClick(
                        this,
                        new EventMenuClickEventArgs(actionParameters, data)
                            {
                                Source = Page.IsCallback ? EventSource.Callback : EventSource.PostBack
                            }
                        );
                    break;
                case "TimeRangeSelected":
                    if (TimeRangeSelected == null)
                        return;
                    TimeRangeSelected(
                        this,
                        new TimeRangeSelectedEventArgs(actionParameters, data)
                            {
                                Source = Page.IsCallback ? EventSource.Callback : EventSource.PostBack
                            }
                        );
                    break;
                case "TimeRangeDoubleClick":
                    if (TimeRangeDoubleClick == null)
                        return;
                    TimeRangeDoubleClick(
                        this,
                        new TimeRangeDoubleClickEventArgs(actionParameters, data)
                            {
                                Source = Page.IsCallback ? EventSource.Callback : EventSource.PostBack
                            }
                        );
                    break;
                case "TimeRangeMenuClick":
                    if (TimeRangeMenuClick == null)
                        return;
                    TimeRangeMenuClick(
                        this,
                        new TimeRangeMenuClickEventArgs(actionParameters, data)
                            {
                                Source = Page.IsCallback ? EventSource.Callback : EventSource.PostBack
                            }
                        );
                    break;
                case "HeaderClick":
                    if (HeaderClick == null)
                        return;
                    HeaderClick(
                        this,
                        new HeaderClickEventArgs(actionParameters, data)
                            {
                                Source = Page.IsCallback ? EventSource.Callback : EventSource.PostBack
                            }
                        );
                    break;
                // An unknown action throws. During a callback RaiseCallbackEvent captures the
                // exception for the error reply, and during a postback it reaches the page.
                default:
                    throw new NotSupportedException("This action type is not supported: " + parameters["action"]);
            }

        }

        public MemoryStream Export(ImageFormat format)
        {
            // Renders the bitmap via ExportBitmap and encodes it into a new stream that the caller
            // owns. The bitmap itself is disposed here after saving.
            Bitmap bitmap = ExportBitmap();
            MemoryStream ms = new MemoryStream();
            bitmap.Save(ms, format);
            bitmap.Dispose();
            return ms;
        }

        public Bitmap ExportBitmap()
        {
            // IsExport reads true only while MonthExport runs, so code called during the export
            // can tell it apart from normal rendering.
            _isExport = true;
            Bitmap bitmap = new MonthExport(this).Export();
            _isExport = false;
            return bitmap;
        }

        public bool IsExport
        {
            get { return _isExport; }
        }

        private DayPilotBubble FindBubble(string id)
        {
            // Returns null for an empty ID, for an ID that is not found, and, through the as-cast,
            // for a control of another type.
            DayPilotBubble bubble = null;
            if (!string.IsNullOrEmpty(id))
            {
                bubble = RecursiveFind(NamingContainer, id) as DayPilotBubble;
            }
            return bubble;
        }

        private DayPilotMenu FindMenu(string id)
        {
            // Same lookup as FindBubble, but for menus, with the same null results.
            DayPilotMenu menu = null;
            if (!string.IsNullOrEmpty(id))
            {
                menu = RecursiveFind(NamingContainer, id) as DayPilotMenu;
            }
            return menu;
        }

        public string GetCallbackResult()
        {
            // A handler exception cuts the reply short. The "$$$" prefix is what the default
            // CallBackErrorJavaScript searches for, and the full exception text is included only
            // when debugging is enabled in the application's configuration.
            if (this._callbackException != null)
            {
                return (HttpContext.Current.IsDebuggingEnabled) ? "$$$" + _callbackException.ToString() : "$$$" + _callbackException.Message;
            }

            try
            {
                // These three entries and the selection are sent for every update type, including
                // None.
                Hashtable data = new Hashtable();

                data["CallBackData"] = _callbackData;
                data["Message"] = _callbackMessage;
                data["ClientState"] = ClientState;

                List<JsonData> selected = GetSelectedEvents();


                data["SelectedEvents"] = selected;

                // UpdateType None sends only data, message, client state and selection. Events,
                // cells and headers are not computed at all.
                if (_callbackUpdateType == CallBackUpdateType.None)
                {
                    data["UpdateType"] = _callbackUpdateType.ToString();
                    return SimpleJsonSerializer.Serialize(data);
                }

                // Events are serialized for every other type, including Incremental, so an
                // incremental reply still refreshes all events.
                data["Events"] = GetEvents();

                if (_callbackUpdateType == CallBackUpdateType.Full || _callbackUpdateType == CallBackUpdateType.Auto)
                {
                    List<Hashtable> cells = null;
                    List<Hashtable> headers = null;

                    Hashtable settings = new Hashtable();
                    settings["StartDate"] = StartDate.ToString("s");

                    // Cells and headers are computed only when a render handler exists. Otherwise
                    // they stay null and their hashes are hashes of null, which keeps them
                    // identical from request to request.
                    if (IsBeforeCellRenderHandler)
                    {
                        cells = GetCells();
                        settings["CellProperties"] = cells;
                    }

                    if (IsBeforeHeaderRenderHandler)
                    {
                        headers = GetHeaders();
                        settings["HeaderProperties"] = headers;

                    }

                    // Same three keys that ExecuteEventJson filled from the client header, so
                    // DifferentHashes compares like with like.
                    var hashes = new Hashtable();
                    hashes["callBack"] = CallBack.GetHash();
                    hashes["cells"] = Hash(cells);
                    hashes["headers"] = Hash(headers);

               
                    settings["Hashes"] = hashes;

                    // Auto becomes Full when any of the three hashes differs from what the client
                    // reported, otherwise it becomes Incremental.
                    if (_callbackUpdateType == CallBackUpdateType.Auto)
                    {
                        _callbackUpdateType = DifferentHashes(hashes) ? CallBackUpdateType.Full : CallBackUpdateType.Incremental;
                    }

                    // Only a Full reply copies StartDate, cell and header properties and the new
                    // hashes into the output. An Incremental reply carries none of them.
                    if (_callbackUpdateType == CallBackUpdateType.Full)
                    {
                        foreach (string key in settings.Keys)
                        {
                            data[key] = settings[key];
                        }
                    }

                }

                // Written after Auto has been resolved, so the client receives None, Incremental
                // or Full, never Auto.
                data["UpdateType"] = _callbackUpdateType.ToString();

                // The whole ViewState is serialized with LosFormatter, MAC enabled and keyed by
                // ClientID, and returned as VsUpdate. OnPagePreLoad reads a ClientID + "_vsupdate"
                // request field with the same formatter settings and copies the values back.
                if (EnableViewState)
                {
                    using (var sw = new StringWriter())
                    {
                        new LosFormatter(true, ClientID).Serialize(sw, ViewStateHelper.ToHashtable(ViewState));
                        data["VsUpdate"] = "" + sw.ToString();
                    }
                }

                return SimpleJsonSerializer.Serialize(data);
            }
            catch (Exception ex)
            {
                // Any failure while building the reply, including in BeforeCellRender or
                // BeforeEventRender handlers, becomes the same "$$$" error text instead of
                // propagating.
                return (HttpContext.Current.IsDebuggingEnabled) ? "$$$" + ex.ToString() : "$$$" + ex.Message;
            }
        }

        internal string Hash(object data)
        {
            // Serializes the data to JSON, encodes it as ASCII and returns the base64 SHA-1
            // digest. DifferentHashes relies only on equal data producing equal strings across
            // requests.
            byte[] bytes = Encoding.ASCII.GetBytes(SimpleJsonSerializer.Serialize(data));
            var cryptoTransformSha1 = new SHA1CryptoServiceProvider();
            return Convert.ToBase64String(cryptoTransformSha1.ComputeHash(bytes));
        }


        internal List<Hashtable> GetCells()
        {
            // One iteration per rendered row, with all 7 weekdays visited in each. For example, 5
            // rows visit 35 dates.
            int rows = GetRowCount();

            var cells = new List<Hashtable>();

            for (int row = 0; row < rows; row++)
            {
                for (int column = 0; column < 7; column++)
                {
                    // Dates run row by row from FirstDay. For example, row 2, column 3 is FirstDay
                    // plus 17 days.
                    var datetime = FirstDay.AddDays(row*7 + column);
                    var args = new BeforeCellRenderEventArgs();
                    args.Start = datetime;
                    args.End = datetime.AddDays(1);
                    args.IsBusiness = !IsWeekend(datetime);
                    args.BackgroundColor = args.IsBusiness ? ColorTranslator.ToHtml(BackColor) : ColorTranslator.ToHtml(NonBusinessBackColor);
                    // The first day of a month shows the month name before the number, so a month
                    // boundary inside the grid is visible. Other days show the number alone.
                    args.HeaderHTML = datetime.Day == 1 ? String.Format("{0} {1}", Year.GetMonthName(datetime.Month), datetime.Day) : datetime.Day.ToString();
                    args.HeaderBackColor = String.Empty;
                        
                    // The original color and flag are remembered so the code can tell whether the
                    // handler changed either of them.
                    var backup = args.BackgroundColor;
                    bool isBuisness = args.IsBusiness;

                    // Weekend days produce no entry when ShowWeekend is false, so the list then
                    // has GetRowCount() * 5 entries instead of * 7.
                    if (isBuisness || ShowWeekend)
                    {
                        if (IsBeforeCellRenderHandler)
                            BeforeCellRender(this, args);

                        // If the handler flipped IsBusiness but kept the default color, the color
                        // is derived again from the new flag. For example, marking a Monday
                        // non-business gives it NonBusinessBackColor unless the handler set its
                        // own color.
                        if (args.BackgroundColor == backup && args.IsBusiness != isBuisness)
                            args.BackgroundColor = ColorTranslator.ToHtml(args.IsBusiness ? BackColor : NonBusinessBackColor);

                        var cell = new Hashtable();

                        cell["IsBusiness"] = args.IsBusiness;
                        cell["BackColor"] = args.BackgroundColor;
                        cell["HeaderText"] = args.HeaderHTML;

                        // Optional properties are added only when set, which keeps the reply, and
                        // the cells hash computed from it, limited to real customizations.
                        if (!String.IsNullOrEmpty(args.HeaderBackColor))
                        {
                            cell["HeaderBackColor"] = args.HeaderBackColor; 
                        }

                        if (!String.IsNullOrEmpty(args.CssClass))
                        {
                            cell["CssClass"] = args.CssClass;
                        }
                        if (!string.IsNullOrEmpty(args.InnerHTML))
                        {
                            cell["HTML"] = args.InnerHTML;
                        }
                        if (!string.IsNullOrEmpty(args.BackgroundImage))
                        {
                            // Background image URLs go through ResolveUrlSafe, so app-relative
                            // paths set by a handler are resolved before reaching the browser.
                            cell["BackImage"] = ResolveUrlSafe(args.BackgroundImage);
                        }
                        if (!string.IsNullOrEmpty(args.BackgroundRepeat))
                        {
                            cell["BackRepeat"] = args.BackgroundRepeat;
                        }

                        cells.Add(cell);
                    }
                }
            }

            return cells;
        }

        internal int GetColCount()
        {
            // Columns actually rendered: all seven days, or Monday to Friday only.
            if (ShowWeekend)
            {
                return 7;
            }
            else
            {
                return 5;
            }
        }

        private Hashtable GetEventMap(Event e)
        {
            // Arguments are seeded with the event, both tag lists and the default back color, so a
            // handler starts from the values the client would use anyway.
            var args = new BeforeEventRenderEventArgs(e, TagFields, ServerTagFields);
            args.BackgroundColor = ColorTranslator.ToHtml(EventBackColor);

            // The default context menu's client name is preset so that GetEventMap can later
            // detect whether the handler changed it.
            if (ContextMenu != null)
                args.ContextMenuClientName = ContextMenu.ClientObjectName;

            string backup = args.BackgroundColor;

            // Recurring events get an icon prepended to InnerHTML before the handler runs. The
            // handler can see or replace it, and because InnerHTML then differs from Text it is
            // sent unless the handler sets it back to Text.
            if (e.Recurrent)
            {
                string src = e.RecurrentException ? ResolveUrlSafe(RecurrentEventExceptionImage) : ResolveUrlSafe(RecurrentEventImage);
                args.InnerHTML = String.Format("<img src='{0}' /> {1}", src, args.InnerHTML);
            }

            if (IsBeforeEventRenderHandler)
                BeforeEventRender(this, args);

            var map = new Hashtable();
            // Core fields are always sent. Start and End use the sortable "s" pattern,
            // yyyy-MM-ddTHH:mm:ss.
            map["Value"] = e.Value;
            map["Tag"] = e.Tags;
            map["Start"] = e.Start.ToString("s");
            map["End"] = e.End.ToString("s");
            map["Text"] = e.Text;
            map["Sort"] = e.Sort;
            map["Areas"] = args.Areas.GetList();
            map["Recurrent"] = e.Recurrent;
            map["RecurrentMasterId"] = e.RecurrentMasterId;

            // passing the parameter only if it is different from the default
            if (ContextMenu == null)
            {
                if (!string.IsNullOrEmpty(args.ContextMenuClientName))
                    map["ContextMenu"] = args.ContextMenuClientName;
            }
            else
            {
                // With a default menu, any different name the handler sets, including null, is
                // written to the ContextMenu entry.
                if (ContextMenu.ClientObjectName != args.ContextMenuClientName)
                    map["ContextMenu"] = args.ContextMenuClientName;
            }

            if (!string.IsNullOrEmpty(args.StaticBubbleHTML))
                map["StaticBubbleHTML"] = args.StaticBubbleHTML;

            // InnerHTML is sent only when it differs from the text, so plain events carry just
            // Text.
            if (args.Text != args.InnerHTML)
                map["InnerHTML"] = args.InnerHTML;

            // Back color is sent only when the handler changed it from EventBackColor's HTML form.
            if (args.BackgroundColor != backup)
                map["BackColor"] = args.BackgroundColor;

            if (!string.IsNullOrEmpty(args.ToolTip))
                map["ToolTip"] = args.ToolTip;

            return map;
        }

        internal List<Hashtable> GetEvents()
        {
            var outputlist = new List<Hashtable>();

            // Returns an empty list when Items is null, as happens with StoreEventsInViewState on
            // before any binding has stored a list.
            if (Items != null)
            {
                foreach (Event e in Items)
                {
                    Hashtable map = GetEventMap(e);
                    outputlist.Add(map);
                }
            }
            return outputlist;
        }


    

        private DateTime GetFirstDayOfWeek(DateTime day)
        {
            // Explicit settings pass their weekday to Week.FirstDayOfWeek. Auto uses the
            // one-argument overload rather than ResolvedWeekStart.
            switch (WeekStarts)
            {
                case WeekStartsEnum.Sunday:
                    return Week.FirstDayOfWeek(day, DayOfWeek.Sunday);
                case WeekStartsEnum.Monday:
                    return Week.FirstDayOfWeek(day, DayOfWeek.Monday);
                case WeekStartsEnum.Tuesday:
                    return Week.FirstDayOfWeek(day, DayOfWeek.Tuesday);
                case WeekStartsEnum.Wednesday:
                    return Week.FirstDayOfWeek(day, DayOfWeek.Wednesday);
                case WeekStartsEnum.Thursday:
                    return Week.FirstDayOfWeek(day, DayOfWeek.Thursday);
                case WeekStartsEnum.Friday:
                    return Week.FirstDayOfWeek(day, DayOfWeek.Friday);
                case WeekStartsEnum.Saturday:
                    return Week.FirstDayOfWeek(day, DayOfWeek.Saturday);
                case WeekStartsEnum.Auto:
                    return Week.FirstDayOfWeek(day);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        internal List<Hashtable> GetHeaders()
        {
            var result = new List<Hashtable>();

            for (int index = 0; index < 7; index++)
            {
                // Headers cover the first row's seven dates, so their order follows the week
                // start. For example, with Monday first, index 0 is Monday.
                var datetime = FirstDay.AddDays(index);

                // Weekend columns are dropped without weekends, leaving five headers that match
                // GetColCount and the cells produced by GetCells.
                if ((datetime.DayOfWeek == DayOfWeek.Sunday || datetime.DayOfWeek == DayOfWeek.Saturday) && !ShowWeekend)
                {
                    continue;
                }

                // The default text is the full weekday name in the current thread culture, via the
                // "dddd" format.
                var args = new BeforeHeaderRenderEventArgs {dayOfWeek = datetime.DayOfWeek, BackgroundColor = ColorTranslator.ToHtml(HeaderBackColor), InnerHTML = datetime.ToString("dddd")};

                if (IsBeforeHeaderRenderHandler)
                {

                    BeforeHeaderRender(this, args);
                }

                var headerHashtable = new Hashtable();

                headerHashtable["BackColor"] = args.BackgroundColor;
                headerHashtable["InnerHTML"] = args.InnerHTML;

                result.Add(headerHashtable);
            }


            return result;

        }

        internal string GetResourceUrl(string file)
        {
            // Static mode builds a path under ResourcesPath, defaulting to "./" and adding a
            // missing trailing slash. For example, "~/js" gives ResolveUrl("~/js/Month.js").
            // Otherwise the file is served as an embedded web resource named "DayPilot.Resources."
            // plus the file name, from the assembly containing DayPilotBubble.
            if (ResourcesStatic)
            {
                string path = ResourcesPath;
                if (String.IsNullOrEmpty(path))
                {
                    path = "./";
                }
                if (!path.EndsWith("/"))
                {
                    path = path + '/';
                }
                return ResolveUrl(path + file);
            }
            else
            {
                return Page.ClientScript.GetWebResourceUrl(typeof (DayPilotBubble), "DayPilot.Resources." + file);
            }
        }

        internal int GetRowCount()
        {
            // Weeks view uses the configured row count directly. Month view counts the days from
            // FirstDay to the last visible day of the month.
            if (ViewType == ViewTypeEnum.Weeks)
            {
                return Weeks;
            }
            // Example: a 31-day month starting on a Wednesday, with Monday week start and weekends
            // shown. FirstDay is two days earlier and the last day is a Friday 32 days later, so
            // 33 visible days give ceil(33 / 7) = 5 rows.
            var daysDifference = LastVisibleDayOfMonth() - FirstDay;
            int visibleDays = (int)Math.Floor(daysDifference.TotalDays) + 1;
            return (int) Math.Ceiling(visibleDays/7.0);
        }

        internal List<JsonData> GetSelectedEvents()
        {
            var ar = new List<JsonData>();

            // Returns an empty list for a null or empty selection, so the reply always contains a
            // SelectedEvents array.
            if (SelectedEvents != null && SelectedEvents.Count != 0)
            {
                foreach (EventInfo eventInfo in SelectedEvents)
                {
                    ar.Add(eventInfo.ToJson());
                }
            }
            return ar;
        }

        private bool IsWeekend(DateTime date)
        {
            // Saturday and Sunday are fixed as the weekend, independent of culture or WeekStarts.
            return date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday;
        }

        private DateTime LastVisibleDayOfMonth()
        {
            // Last day of StartDate's month. Without weekends it is moved back to the preceding
            // Friday, for example from a Sunday two days back.
            var result = (FirstDayOfMonth.AddMonths(1).AddDays(-1));


            // no visible days on the end of month 
            if (!ShowWeekend)
                for (; IsWeekend(result); result = result.AddDays(-1))
                {
                }

            return result;
        }

        internal void OnBeforeEventRender(BeforeEventRenderEventArgs ea)
        {
            // Raises BeforeEventRender with caller-supplied arguments and does nothing when no
            // handler is attached.
            if (BeforeEventRender != null)
            {
                BeforeEventRender(this, ea);
            }
        }


        /// <summary>
        /// Callback passed to DataSourceView.Select in PerformSelect. When bound through
        /// DataSourceID, OnDataBinding is raised here, just before the data is processed, so that
        /// it runs exactly once in either binding mode.
        /// </summary>
        private void OnDataSourceViewSelectCallback(IEnumerable retrievedData)
        {
            if (IsBoundUsingDataSourceID)
            {
                OnDataBinding(EventArgs.Empty);
            }
            PerformDataBinding(retrievedData);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The shared script is registered under the DayPilotCalendar type with key
            // "common.js", and the month script under this control's type.
            ScriptManagerHelper.RegisterClientScriptInclude(this, typeof (DayPilotCalendar), "common.js", GetResourceUrl("Common.js"));
            ScriptManagerHelper.RegisterClientScriptInclude(this, typeof (DayPilotMonth), "month.js", GetResourceUrl("Month.js"));
            // Menus and the bubble are looked up here, so ContextMenu is null during any earlier
            // stage. GetEventMap depends on it having been resolved.
            ContextMenu = FindMenu(ContextMenuID);
            ContextMenuSelection = FindMenu(ContextMenuSelectionID);
            Bubble = FindBubble(BubbleID);
        }

        protected override void OnPagePreLoad(object sender, EventArgs e)
        {
            // Runs before Load and after the page's own ViewState has been loaded. Values sent
            // back from a previous callback's VsUpdate therefore override the ViewState loaded
            // from the page, key by key.
            string vsupdate = Context.Request.Params[ClientID + "_vsupdate"];
            if (!String.IsNullOrEmpty(vsupdate))
            {
                // The formatter must use the same MAC setting and ClientID key as
                // GetCallbackResult, otherwise deserialization fails.
                LosFormatter formatter = new LosFormatter(true, ClientID);
                var viewState = (Hashtable) formatter.Deserialize(Context.Request.Params[ClientID + "_vsupdate"]);
                foreach (DictionaryEntry item in viewState)
                {
                    String key = (String) item.Key;
                    Object value = item.Value;
                    ViewState[key] = value;
                }
            }
            base.OnPagePreLoad(sender, e);
        }

        private Event ParseDataItem(object dataItem)
        {
            DateTime daypilotStart;
            // With a null format, GetPropertyValue returns the value as text, and TryParse
            // converts it using the current culture. Text it cannot parse throws a FormatException
            // that quotes the value and names the column.
            var dataItemString = DataBinder.GetPropertyValue(dataItem, DataStartField, null);
            if (!DateTime.TryParse(dataItemString, out daypilotStart))
            {
                throw new FormatException(String.Format("Unable to convert '{0}' (from DataStartField column) to DateTime.", dataItemString));
            }

            DateTime daypilotEnd;
           dataItemString = DataBinder.GetPropertyValue(dataItem, DataEndField, null);
            if (!DateTime.TryParse(dataItemString, out daypilotEnd))
            {
                throw new FormatException(String.Format("Unable to convert '{0}' (from DataEndField column) to DateTime.", dataItemString));
            }

            // Text and value are copied as returned, with no check for empty or missing values.
            string daypilotText = DataBinder.GetPropertyValue(dataItem, DataTextField, null);
            string daypilotValue = DataBinder.GetPropertyValue(dataItem, DataValueField, null);

            string[] daypilotTags = null;
            // One tag string per configured field, in field order. Null field values become empty
            // strings through Convert.ToString.
            if (TagFields != null)
            {
                daypilotTags = new string[TagFields.Length];
                for (int i = 0; i < TagFields.Length; i++)
                {
                    daypilotTags[i] = Convert.ToString(DataBinder.GetPropertyValue(dataItem, TagFields[i], null));
                }
            }

            string[] serverTags = null;
            if (ServerTagFields != null)
            {
                serverTags = new string[ServerTagFields.Length];
                for (int i = 0; i < ServerTagFields.Length; i++)
                {
                    serverTags[i] = Convert.ToString(DataBinder.GetPropertyValue(dataItem, ServerTagFields[i], null));
                }
            }

            string[] sortValues = null;

            // Sort values that parse as dates are rewritten in the sortable "s" pattern, so
            // comparing them as strings orders them chronologically. Other values are kept as
            // text.
            if (SortFields != null)
            {
                sortValues = new string[SortFields.Fields.Length];

                for (int i = 0; i < SortFields.Fields.Length; i++)
                {
                    string o = Convert.ToString(DataBinder.GetPropertyValue(dataItem, SortFields.Fields[i], null));
                    DateTime d;
                    if (DateTime.TryParse(o, out d))
                        sortValues[i] = d.ToString("s");
                    else
                        sortValues[i] = o;
                }
            }

            // The resource argument is null and all-day is false. Source keeps the original data
            // item for later handlers.
            return new Event(daypilotStart, daypilotEnd, daypilotValue, daypilotText, null, daypilotTags, serverTags, false) {Source = dataItem, Sort = sortValues};
        }

        protected override void PerformDataBinding(IEnumerable retrievedData)
        {
            // Items is reset before anything else, so design mode and null data both end with an
            // empty list. With StoreEventsInViewState on, the new list also replaces the stored
            // one.
            Items = new ArrayList();

            if (DesignMode)
            {
                return;
            }

            base.PerformDataBinding(retrievedData);

            var recurEx = new List<RecurEx>();
            var recurEvs = new List<RecurEvent>();

            if (retrievedData != null)
            {
                // These four column names are required only when data exists. Each missing one
                // throws a NullReferenceException naming the property.
                if (String.IsNullOrEmpty(DataStartField))
                {
                    throw new NullReferenceException("DataStartField property must be specified.");
                }
                if (String.IsNullOrEmpty(DataEndField))
                {
                    throw new NullReferenceException("DataEndField property must be specified.");
                }
                if (String.IsNullOrEmpty(DataTextField))
                {
                    throw new NullReferenceException("DataTextField property must be specified.");
                }
                if (String.IsNullOrEmpty(DataValueField))
                {
                    throw new NullReferenceException("DataValueField property must be specified.");
                }

                foreach (object dataItem in retrievedData)
                {
                    Event e = ParseDataItem(dataItem);

                    // Without a recurrence column, a BeforeEventRecurrence handler can still turn
                    // the item into a series master. Such masters are not added as ordinary
                    // events.
                    if (String.IsNullOrEmpty(DataRecurrenceField))
                    {
                        if (BeforeEventRecurrence != null)
                        {
                            var args = new BeforeEventRecurrenceEventArgs(e, TagFields);
                            BeforeEventRecurrence(args);
                            if (args.Rule != null)
                            {
                                var rev = RecurEvent.FromRule(args.Rule, e.Start, e.End, e.Value, e);
                                recurEvs.Add(rev);
                                continue;
                            }
                        }
                    }
                    else
                    {
                        // With a recurrence column, the stored string decides the item's role.
                        // Deleted and modified occurrences are collected as exceptions, series
                        // masters as recurrence events, and only RecurType.None falls through to
                        // the ordinary path.
                        var ri = RecurInfo.Parse(DataBinder.GetPropertyValue(dataItem, DataRecurrenceField, null), e.Value, e.Start, e.End, e);

                        switch (ri.Type)
                        {
                            case RecurType.Deleted:
                                recurEx.Add((RecurEx) ri);
                                break;
                            case RecurType.Modified:
                                recurEx.Add((RecurEx) ri);
                                break;
                            case RecurType.Event:
                                recurEvs.Add((RecurEvent) ri);
                                break;
                        }

                        if (ri.Type != RecurType.None)
                            continue;
                    }

                    // Ordinary events are kept when they overlap the visible range. The end check
                    // is inclusive, so an event ending exactly at VisibleStart midnight is still
                    // added.
                    if (e.End >= VisibleStart && e.Start < VisibleEnd)
                        Items.Add(e);

                }

                // Series are expanded only after all items are read, because their exceptions may
                // appear anywhere in the data.
                foreach (RecurEvent rev in recurEvs)
                {
                    rev.FirstDayOfWeek = ResolvedWeekStart;
                    // Every collected exception is offered to every series. AddRecurexSilent is
                    // left to match each exception to its own series.
                    foreach (RecurEx ex in recurEx)
                    {
                        rev.AddRecurexSilent(ex);
                    }

                    var master = (Event) rev.Tag;

                    // Occurrences are generated up to VisibleEnd. Each one becomes a copy of the
                    // master's text, tags and source, carrying the occurrence's own start, end and
                    // ID.
                    foreach (Occurrence r in rev.Occurrences(VisibleEnd))
                    {
                        Event m = new Event(r.Start, r.End, r.Id, master.Text, master.ResourceId, master.Tags, master.ServerTags, master.AllDay) {Source = master.Source};

                        Event targetEvent = m;

                        // A modified occurrence is replaced by the exception's own event, so its
                        // edited times and text are the ones shown.
                        if (r.Modified)
                        {
                            targetEvent = (Event) r.Tag;
                        }

                        targetEvent.RecurrentMasterId = master.Value;
                        targetEvent.Recurrent = true;

                        // Unlike ordinary events, an occurrence must end strictly after
                        // VisibleStart to be kept. One ending exactly at VisibleStart is dropped.
                        if (targetEvent.End > VisibleStart)
                            Items.Add(targetEvent);
                    }

                }

            }
        }

        /// <summary>
        /// OnDataBinding is raised here only for DataSource binding. OnDataSourceViewSelectCallback
        /// raises it for DataSourceID binding.
        /// </summary>
        protected override void PerformSelect()
        {
            // Call OnDataBinding here if bound to a data source using the
            // DataSource property (instead of a DataSourceID), because the
            // databinding statement is evaluated before the call to GetData.
            if (!IsBoundUsingDataSourceID)
            {
                OnDataBinding(EventArgs.Empty);
            }

            // The GetData method retrieves the DataSourceView object from
            // the IDataSource associated with the data-bound control.
            GetData().Select(CreateDataSourceSelectArguments(),
                             OnDataSourceViewSelectCallback);

            // The PerformDataBinding method has completed.
            RequiresDataBinding = false;
            MarkAsDataBound();

            // Raise the DataBound event.
            OnDataBound(EventArgs.Empty);
        }

        public void RaiseCallbackEvent(string ea)
        {
            _callbackException = null;

            // Only the JSON format is accepted, and the four-character prefix is stripped before
            // decoding.
            if (ea.Substring(0, 4) != "JSON")
            {
                throw new ArgumentException("Unsupported callback format.");
            }

            // Handler exceptions are stored rather than thrown, so that GetCallbackResult, which
            // the framework calls next, can report them to the client.
            try
            {
                ExecuteEventJson(ea.Substring(4));
            }
            catch (Exception e)
            {
                _callbackException = e;
            }
        }

        public void RaisePostBackEvent(string ea)
        {
            // Postbacks reject empty or non-JSON arguments. Unlike callbacks, exceptions from
            // handlers here propagate to the page.
            if (String.IsNullOrEmpty(ea))
            {
                throw new ArgumentException("Empty PostBack data.");
            }

            if (!ea.StartsWith("JSON"))
            {
                throw new ArgumentException("Unsupported PostBack format.");
            }

            ExecuteEventJson(ea.Substring(4));
        }

        private static Control RecursiveFind(Control parent, string id)
        {
            // Depth-first search: FindControl is tried at each level before descending into
            // children, and the first match wins. Descending lets the search reach controls inside
            // nested naming containers.
            Control result = parent.FindControl(id);

            if (result != null)
                return result;

            foreach (Control child in parent.Controls)
            {
                result = RecursiveFind(child, id);
                if (result != null)
                    return result;
            }

            return null;
        }


        protected override void Render(HtmlTextWriter output)
        {
            if (DesignMode)
            {
                RenderDesignMode(output);
                return;
            }


            // div id
            output.AddAttribute("id", ClientID);
            // Outputs only an empty div with the client ID, which the client script fills with the
            // calendar.
            output.RenderBeginTag("div");
            output.RenderEndTag();

            // The startup script from JsInitMonth is keyed by ClientID plus "object", so several
            // calendars on one page each register their own initialization.
            ScriptManagerHelper.RegisterStartupScript(this, typeof (DayPilotMonth), ClientID + "object", new JsInitMonth(this).GetCode(), false);
        }

        private void RenderDesignMode(HtmlTextWriter output)
        {
            // Designer placeholder: five rows of GetColCount() cells, each labeled "1". The
            // 14.285% width is one seventh and is used even when only five columns show.
            output.AddStyleAttribute("width", Width.ToString());
            output.AddStyleAttribute("border-collapse", "collapse");
            output.AddStyleAttribute("border", "1px solid black");
            output.RenderBeginTag("table");

            for (int row = 0; row < 5; row++)
            {
                output.RenderBeginTag("tr");
                for (int col = 0; col < GetColCount(); col++)
                {
                    output.AddStyleAttribute("width", "14.285%");
                    output.AddStyleAttribute("background-color", ColorTranslator.ToHtml(BackColor));
                    output.AddStyleAttribute("height", MinCellHeight.ToString());
                    output.AddStyleAttribute("vertical-align", "top");
                    output.AddStyleAttribute("border", "1px solid black");
                    output.RenderBeginTag("td");

                    output.AddStyleAttribute("text-align", "right");
                    output.RenderBeginTag("div");
                    output.Write("1");
                    output.RenderEndTag();

                    output.RenderEndTag();
                }
                output.RenderEndTag();
            }


            output.RenderEndTag();
        }

        /// <summary>
        /// Resolves the URL; returns null for null and an empty string for an empty URL.
        /// </summary>
        public string ResolveUrlSafe(string url)
        {
            if (url == null)
                return null;
            if (string.IsNullOrEmpty(url))
                return String.Empty;
            return ResolveUrl(url);
        }


        /// <summary>
        /// Initiates automatic update of the calendar after AJAX callback
        /// </summary>
        public void Update()
        {
            // Only records the requested update type. Nothing is sent until GetCallbackResult runs
            // after the handler returns, and the last Update call wins.
            _callbackUpdateType = CallBackUpdateType.Auto;
        }

        /// <summary>
        /// Initiates update of the specified type after AJAX callback
        /// </summary>
        public void Update(CallBackUpdateType updateType)
        {
            _callbackUpdateType = updateType;
        }

        /// <summary>
        /// Initiates automatic update of the calendar after AJAX callback with custom callback data
        /// </summary>
        public void Update(object data)
        {
            _callbackUpdateType = CallBackUpdateType.Auto;
            // Auto update that also carries the handler's data to the client as CallBackData.
            _callbackData = data;
        }

        /// <summary>
        /// Initiates update of the specified type after AJAX callback with custom callback data
        /// </summary>
        public void Update(object data, CallBackUpdateType updateType)
        {
            _callbackData = data;
            // Same as Update(data), but with an explicit update type. For example, None sends the
            // data without recomputing events.
            _callbackUpdateType = updateType;
        }

        /// <summary>
        /// Initiates automatic update of the calendar after AJAX callback passing specified message to the client side.
        /// </summary>
        public void UpdateWithMessage(string message)
        {
            _callbackUpdateType = CallBackUpdateType.Auto;
            // Auto update plus a message, which GetCallbackResult returns under Message.
            _callbackMessage = message;
        }

    }
}
