using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Permissions;
using DayPilot.Utils;
using DayPilot.Web.Ui.Data;
using DayPilot.Web.Ui.Enums;
using DayPilot.Web.Ui.Enums.Calendar;
using DayPilot.Web.Ui.Events;
using DayPilot.Web.Ui.Events.Calendar;
using DayPilot.Web.Ui.Recurrence;
using DayPilot.Web.Ui.Export;
using ImageFormat = System.Drawing.Imaging.ImageFormat;

namespace DayPilot.Web.Ui
{
    /// <summary>
    /// Day and week calendar control: days (or resources) as columns, hours as rows. This version
    /// has the page designer's preview and the image export; it renders no browser view.
    /// </summary>
    [DefaultProperty(null)]
    [PersistChildren(false), ParseChildren(true)]
    [ToolboxBitmap(typeof (Calendar))]
    [AspNetHostingPermission(SecurityAction.LinkDemand, Level = AspNetHostingPermissionLevel.Minimal)]
    [AspNetHostingPermission(SecurityAction.InheritanceDemand, Level = AspNetHostingPermissionLevel.Minimal)]
    [Themeable(true)]
    [Designer(typeof(DayPilot.Web.Ui.Design.DayPilotCalendarDesigner))]
    public class DayPilotCalendar : DataBoundControl
    {
        private string _dataAllDayField;
        private string _dataColumnField;
        private string _dataEndField;
        private string _dataRecurrenceField;
        private string _dataServerTagFields;
        private string _dataStartField;
        private string _dataTagFields;
        private string _dataTextField;
        private string _dataValueField;
        internal DayPilotMenu ContextMenu;

        internal ArrayList Items = new ArrayList();
        internal SortExpression SortFields = new SortExpression();

        [Description("Use this event to modify time cell properties before rendering.")]
        [Category("Rendering")]
        public event BeforeCellRenderEventHandler BeforeCellRender;

        [Category("Preprocessing")]
        [Description("Use this event to apply custom recurrence rules.")]
        public event BeforeEventRecurrenceHandler BeforeEventRecurrence;

        [Description("Use this event to modify event properties before rendering.")]
        [Category("Rendering")]
        public event BeforeEventRenderEventHandler BeforeEventRender;

        [Category("Rendering")]
        [Description("Use this event to modify column header properties before rendering.")]
        public event BeforeHeaderRenderEventHandler BeforeHeaderRender;

        /// <summary>
        /// Background color of the cells in the business hours.
        /// </summary>
        [Category("Appearance")]
        [TypeConverter(typeof (WebColorConverter))]
        [Description("Background color of the cells in the business hours.")]
        public override Color BackColor
        {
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
            get { return ViewState["BorderColor"] == null ? ColorTranslator.FromHtml("#000000") : (Color) ViewState["BorderColor"]; }
            set { ViewState["BorderColor"] = value; }
        }

        /// <summary>
        /// JavaScript instance name on the client side. If it is not specified the control ClientID will be used.
        /// </summary>
        [Description("JavaScript instance name on the client side. If it is not specified the control ClientID will be used.")]
        public string ClientObjectName
        {
            get
            {
                if (!string.IsNullOrEmpty(ViewState["ClientObjectName"] as string))
                    return (string) ViewState["ClientObjectName"];
                if (DesignMode)
                    return null;
                return ClientID;
            }
            set { ViewState["ClientObjectName"] = value; }
        }

        /// <summary>
        /// Columns of the resources view (ViewType = Resources). A column with children makes a header row above them; HeaderLevels says how many rows are shown.
        /// </summary>
        [Category("Behavior")]
        [Description("Columns of the resources view (ViewType = Resources). A column with children makes a header row above them; HeaderLevels says how many rows are shown.")]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ColumnCollection Columns
        {
            get
            {
                if (ViewState["Columns"] == null)
                    ViewState["Columns"] = new ColumnCollection();
                ColumnCollection columns = (ColumnCollection) ViewState["Columns"];
                columns.designMode = DesignMode;
                return columns;
            }
        }

        /// <summary>
        /// The name of the column that tells whether the event is an all-day event (must be convertible to Boolean).
        /// </summary>
        [Category("Data")]
        [Description("The name of the column that tells whether the event is an all-day event (must be convertible to Boolean).")]
        public string DataAllDayField
        {
            get { return _dataAllDayField; }
            set
            {
                _dataAllDayField = value;
                if (Initialized)
                    OnDataPropertyChanged();
            }
        }

        /// <summary>
        /// The name of the column that contains the resource id (Column.Value) of the event.
        /// </summary>
        [Category("Data")]
        [Description("The name of the column that contains the resource id (Column.Value) of the event.")]
        public string DataColumnField
        {
            get { return _dataColumnField; }
            set
            {
                _dataColumnField = value;
                if (Initialized)
                    OnDataPropertyChanged();
            }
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
        /// Number of days shown by the Days view. The Day, Week and WorkWeek views show 1, 7 and 5 days.
        /// </summary>
        [Category("Behavior")]
        [Description("Number of days shown by the Days view. The Day, Week and WorkWeek views show 1, 7 and 5 days.")]
        [DefaultValue(1)]
        public int Days
        {
            get
            {
                switch (ViewType)
                {
                    case ViewTypeEnum.Day:
                        return 1;
                    case ViewTypeEnum.Week:
                        return 7;
                    case ViewTypeEnum.WorkWeek:
                        return 5;
                    default:
                        return ViewState["Days"] == null ? 1 : (int) ViewState["Days"];
                }
            }
            set { ViewState["Days"] = value; }
        }

        /// <summary>
        /// The last day shown: StartDate plus Days - 1.
        /// </summary>
        [Browsable(false)]
        public DateTime EndDate
        {
            get { return StartDate.AddDays(Days - 1); }
        }

        /// <summary>
        /// Height of the scrolling area in pixels when HeightSpec is Fixed.
        /// </summary>
        [Category("Layout")]
        [Description("Height of the scrolling area in pixels when HeightSpec is Fixed.")]
        [DefaultValue(300)]
        public new int Height
        {
            get { return ViewState["Height"] == null ? 300 : (int) ViewState["Height"]; }
            set { ViewState["Height"] = value; }
        }

        /// <summary>
        /// The first day shown. Week starts it on the first day of its week (current culture), WorkWeek on its Monday. Default is DateTime.Today.
        /// </summary>
        [Category("Behavior")]
        [Description("The first day shown. Week starts it on the first day of its week (current culture), WorkWeek on its Monday. Default is DateTime.Today.")]
        public DateTime StartDate
        {
            get
            {
                DateTime start = ViewState["StartDate"] == null ? DateTime.Today : (DateTime) ViewState["StartDate"];
                switch (ViewType)
                {
                    case ViewTypeEnum.Week:
                        return Week.FirstDayOfWeek(start);
                    case ViewTypeEnum.WorkWeek:
                        return Week.FirstDayOfWeek(start, DayOfWeek.Monday);
                    default:
                        return start;
                }
            }
            set { ViewState["StartDate"] = new DateTime(value.Year, value.Month, value.Day); }
        }

        /// <summary>
        /// End of the visible hours (the date part is 1900-01-01; 24:00 is the next day).
        /// </summary>
        [Browsable(false)]
        public DateTime VisibleEnd
        {
            get { return new DateTime(1900, 1, 1).AddHours(HeightSpec == HeightSpecEnum.BusinessHoursNoScroll ? BusinessEndsHour : 24); }
        }

        /// <summary>
        /// Start of the visible hours (the date part is 1900-01-01): DayBeginsHour, or BusinessBeginsHour with HeightSpec BusinessHoursNoScroll.
        /// </summary>
        [Browsable(false)]
        public DateTime VisibleStart
        {
            get { return new DateTime(1900, 1, 1).AddHours(HeightSpec == HeightSpecEnum.BusinessHoursNoScroll ? BusinessBeginsHour : DayBeginsHour); }
        }

        /// <summary>
        /// How the end of an all-day event is read: DateTime (exact end, exclusive) or Date (the last day, inclusive).
        /// </summary>
        [Category("Behavior")]
        [Description("How the end of an all-day event is read: DateTime (exact end, exclusive) or Date (the last day, inclusive).")]
        [DefaultValue(AllDayEndEnum.DateTime)]
        public AllDayEndEnum AllDayEnd
        {
            get { return ViewState["AllDayEnd"] == null ? AllDayEndEnum.DateTime : (AllDayEndEnum) ViewState["AllDayEnd"]; }
            set { ViewState["AllDayEnd"] = value; }
        }

        /// <summary>
        /// Background color of all-day events.
        /// </summary>
        [TypeConverter(typeof (WebColorConverter))]
        [Category("Appearance")]
        [Description("Background color of all-day events.")]
        public Color AllDayEventBackColor
        {
            get { return ViewState["AllDayEventBackColor"] == null ? ColorTranslator.FromHtml("#FFFFFF") : (Color) ViewState["AllDayEventBackColor"]; }
            set { ViewState["AllDayEventBackColor"] = value; }
        }

        /// <summary>
        /// Border color of all-day events.
        /// </summary>
        [TypeConverter(typeof (WebColorConverter))]
        [Category("Appearance")]
        [Description("Border color of all-day events.")]
        public Color AllDayEventBorderColor
        {
            get { return ViewState["AllDayEventBorderColor"] == null ? ColorTranslator.FromHtml("#000000") : (Color) ViewState["AllDayEventBorderColor"]; }
            set { ViewState["AllDayEventBorderColor"] = value; }
        }

        /// <summary>
        /// Font color of all-day events.
        /// </summary>
        [TypeConverter(typeof (WebColorConverter))]
        [Category("Appearance")]
        [Description("Font color of all-day events.")]
        public Color AllDayEventFontColor
        {
            get { return ViewState["AllDayEventFontColor"] == null ? ColorTranslator.FromHtml("#000000") : (Color) ViewState["AllDayEventFontColor"]; }
            set { ViewState["AllDayEventFontColor"] = value; }
        }

        /// <summary>
        /// Font family of all-day events, e.g. "Tahoma".
        /// </summary>
        [Category("Appearance")]
        [Description("Font family of all-day events, e.g. \"Tahoma\".")]
        [DefaultValue("Tahoma")]
        public string AllDayEventFontFamily
        {
            get { return ViewState["AllDayEventFontFamily"] == null ? "Tahoma" : (string) ViewState["AllDayEventFontFamily"]; }
            set { ViewState["AllDayEventFontFamily"] = value; }
        }

        /// <summary>
        /// Font size of all-day events, e.g. "8pt".
        /// </summary>
        [Category("Appearance")]
        [Description("Font size of all-day events, e.g. \"8pt\".")]
        [DefaultValue("8pt")]
        public string AllDayEventFontSize
        {
            get { return ViewState["AllDayEventFontSize"] == null ? "8pt" : (string) ViewState["AllDayEventFontSize"]; }
            set { ViewState["AllDayEventFontSize"] = value; }
        }

        /// <summary>
        /// Height of an all-day event in pixels.
        /// </summary>
        [Category("Layout")]
        [Description("Height of an all-day event in pixels.")]
        [DefaultValue(25)]
        public int AllDayEventHeight
        {
            get { return ViewState["AllDayEventHeight"] == null ? 25 : (int) ViewState["AllDayEventHeight"]; }
            set { ViewState["AllDayEventHeight"] = value; }
        }

        /// <summary>
        /// Start of the business hours (hour of day).
        /// </summary>
        [Category("Behavior")]
        [Description("Start of the business hours (hour of day).")]
        [DefaultValue(9)]
        public int BusinessBeginsHour
        {
            get { return ViewState["BusinessBeginsHour"] == null ? 9 : (int) ViewState["BusinessBeginsHour"]; }
            set { ViewState["BusinessBeginsHour"] = value; }
        }

        /// <summary>
        /// End of the business hours (hour of day).
        /// </summary>
        [Category("Behavior")]
        [Description("End of the business hours (hour of day).")]
        [DefaultValue(18)]
        public int BusinessEndsHour
        {
            get { return ViewState["BusinessEndsHour"] == null ? 18 : (int) ViewState["BusinessEndsHour"]; }
            set { ViewState["BusinessEndsHour"] = value; }
        }

        /// <summary>
        /// Color of the vertical line between day columns.
        /// </summary>
        [TypeConverter(typeof (WebColorConverter))]
        [Category("Appearance")]
        [Description("Color of the vertical line between day columns.")]
        public Color CellBorderColor
        {
            get { return ViewState["CellBorderColor"] == null ? ColorTranslator.FromHtml("#999999") : (Color) ViewState["CellBorderColor"]; }
            set { ViewState["CellBorderColor"] = value; }
        }

        /// <summary>
        /// Cell size in minutes. It must divide 60.
        /// </summary>
        [Category("Layout")]
        [Description("Cell size in minutes. It must divide 60.")]
        [DefaultValue(30)]
        public int CellDuration
        {
            get { return ViewState["CellDuration"] == null ? 30 : (int) ViewState["CellDuration"]; }
            set { ViewState["CellDuration"] = value; }
        }

        /// <summary>
        /// Cell height in pixels.
        /// </summary>
        [Category("Layout")]
        [Description("Cell height in pixels.")]
        [DefaultValue(20)]
        public int CellHeight
        {
            get { return ViewState["CellHeight"] == null ? 20 : (int) ViewState["CellHeight"]; }
            set { ViewState["CellHeight"] = value; }
        }

        /// <summary>
        /// Space on the right side of a day column that events do not cover, in pixels.
        /// </summary>
        [Category("Layout")]
        [Description("Space on the right side of a day column that events do not cover, in pixels.")]
        [DefaultValue(5)]
        public int ColumnMarginRight
        {
            get { return ViewState["ColumnMarginRight"] == null ? 5 : (int) ViewState["ColumnMarginRight"]; }
            set { ViewState["ColumnMarginRight"] = value; }
        }

        /// <summary>
        /// The first hour shown.
        /// </summary>
        [Category("Behavior")]
        [Description("The first hour shown.")]
        [DefaultValue(0)]
        public int DayBeginsHour
        {
            get { return ViewState["DayBeginsHour"] == null ? 0 : (int) ViewState["DayBeginsHour"]; }
            set { ViewState["DayBeginsHour"] = value; }
        }

        /// <summary>
        /// URL of the image drawn in the duration bar.
        /// </summary>
        [Category("Appearance")]
        [Description("URL of the image drawn in the duration bar.")]
        public string DurationBarImageUrl
        {
            get { return (string) ViewState["DurationBarImageUrl"]; }
            set { ViewState["DurationBarImageUrl"] = value; }
        }

        /// <summary>
        /// Whether the duration bar on the left side of an event is shown.
        /// </summary>
        [Category("Appearance")]
        [Description("Whether the duration bar on the left side of an event is shown.")]
        [DefaultValue(true)]
        public bool DurationBarVisible
        {
            get { return ViewState["DurationBarVisible"] == null ? true : (bool) ViewState["DurationBarVisible"]; }
            set { ViewState["DurationBarVisible"] = value; }
        }

        /// <summary>
        /// Width of the duration bar in pixels.
        /// </summary>
        [Category("Layout")]
        [Description("Width of the duration bar in pixels.")]
        [DefaultValue(5)]
        public int DurationBarWidth
        {
            get { return ViewState["DurationBarWidth"] == null ? 5 : (int) ViewState["DurationBarWidth"]; }
            set { ViewState["DurationBarWidth"] = value; }
        }

        /// <summary>
        /// Border color of events.
        /// </summary>
        [TypeConverter(typeof (WebColorConverter))]
        [Category("Appearance")]
        [Description("Border color of events.")]
        public Color EventBorderColor
        {
            get { return ViewState["EventBorderColor"] == null ? ColorTranslator.FromHtml("#000000") : (Color) ViewState["EventBorderColor"]; }
            set { ViewState["EventBorderColor"] = value; }
        }

        /// <summary>
        /// Font color of events.
        /// </summary>
        [TypeConverter(typeof (WebColorConverter))]
        [Category("Appearance")]
        [Description("Font color of events.")]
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
        [Description("Font size of the event text, e.g. \"8pt\".")]
        [DefaultValue("8pt")]
        public string EventFontSize
        {
            get { return ViewState["EventFontSize"] == null ? "8pt" : (string) ViewState["EventFontSize"]; }
            set { ViewState["EventFontSize"] = value; }
        }

        /// <summary>
        /// Format of the date in the day column header.
        /// </summary>
        [Category("Appearance")]
        [Description("Format of the date in the day column header.")]
        [DefaultValue("d")]
        public string HeaderDateFormat
        {
            get { return ViewState["HeaderDateFormat"] == null ? "d" : (string) ViewState["HeaderDateFormat"]; }
            set { ViewState["HeaderDateFormat"] = value; }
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
        /// Font family of the column header, e.g. "Tahoma".
        /// </summary>
        [Category("Appearance")]
        [Description("Font family of the column header, e.g. \"Tahoma\".")]
        [DefaultValue("Tahoma")]
        public string HeaderFontFamily
        {
            get { return ViewState["HeaderFontFamily"] == null ? "Tahoma" : (string) ViewState["HeaderFontFamily"]; }
            set { ViewState["HeaderFontFamily"] = value; }
        }

        /// <summary>
        /// Font size of the column header, e.g. "10pt".
        /// </summary>
        [Category("Appearance")]
        [Description("Font size of the column header, e.g. \"10pt\".")]
        [DefaultValue("10pt")]
        public string HeaderFontSize
        {
            get { return ViewState["HeaderFontSize"] == null ? "10pt" : (string) ViewState["HeaderFontSize"]; }
            set { ViewState["HeaderFontSize"] = value; }
        }

        /// <summary>
        /// Height of one header row in pixels.
        /// </summary>
        [Category("Layout")]
        [Description("Height of one header row in pixels.")]
        [DefaultValue(20)]
        public int HeaderHeight
        {
            get { return ViewState["HeaderHeight"] == null ? 20 : (int) ViewState["HeaderHeight"]; }
            set { ViewState["HeaderHeight"] = value; }
        }

        /// <summary>
        /// Number of header rows in the resources view (levels of Columns).
        /// </summary>
        [Category("Layout")]
        [Description("Number of header rows in the resources view (levels of Columns).")]
        [DefaultValue(1)]
        public int HeaderLevels
        {
            get { return ViewState["HeaderLevels"] == null ? 1 : (int) ViewState["HeaderLevels"]; }
            set { ViewState["HeaderLevels"] = value; }
        }

        /// <summary>
        /// How the height of the scrolling area is set: Fixed (Height), Full (24 hours), BusinessHours or BusinessHoursNoScroll.
        /// </summary>
        [Category("Layout")]
        [Description("How the height of the scrolling area is set: Fixed (Height), Full (24 hours), BusinessHours or BusinessHoursNoScroll.")]
        [DefaultValue(HeightSpecEnum.BusinessHours)]
        public HeightSpecEnum HeightSpec
        {
            get { return ViewState["HeightSpec"] == null ? HeightSpecEnum.BusinessHours : (HeightSpecEnum) ViewState["HeightSpec"]; }
            set { ViewState["HeightSpec"] = value; }
        }

        /// <summary>
        /// Whether the free hours before the first and after the last event outside the business hours are hidden (export).
        /// </summary>
        [Category("Behavior")]
        [Description("Whether the free hours before the first and after the last event outside the business hours are hidden (export).")]
        [DefaultValue(false)]
        public bool HideFreeCells
        {
            get { return ViewState["HideFreeCells"] == null ? false : (bool) ViewState["HideFreeCells"]; }
            set { ViewState["HideFreeCells"] = value; }
        }

        /// <summary>
        /// Color of the line at the end of an hour.
        /// </summary>
        [TypeConverter(typeof (WebColorConverter))]
        [Category("Appearance")]
        [Description("Color of the line at the end of an hour.")]
        public Color HourBorderColor
        {
            get { return ViewState["HourBorderColor"] == null ? ColorTranslator.FromHtml("#EAD098") : (Color) ViewState["HourBorderColor"]; }
            set { ViewState["HourBorderColor"] = value; }
        }

        /// <summary>
        /// Font color of the hour names.
        /// </summary>
        [TypeConverter(typeof (WebColorConverter))]
        [Category("Appearance")]
        [Description("Font color of the hour names.")]
        public Color HourFontColor
        {
            get { return ViewState["HourFontColor"] == null ? ColorTranslator.FromHtml("#000000") : (Color) ViewState["HourFontColor"]; }
            set { ViewState["HourFontColor"] = value; }
        }

        /// <summary>
        /// Font family of the hour names, e.g. "Tahoma".
        /// </summary>
        [Category("Appearance")]
        [Description("Font family of the hour names, e.g. \"Tahoma\".")]
        [DefaultValue("Tahoma")]
        public string HourFontFamily
        {
            get { return ViewState["HourFontFamily"] == null ? "Tahoma" : (string) ViewState["HourFontFamily"]; }
            set { ViewState["HourFontFamily"] = value; }
        }

        /// <summary>
        /// Font size of the hour names, e.g. "16pt".
        /// </summary>
        [Category("Appearance")]
        [Description("Font size of the hour names, e.g. \"16pt\".")]
        [DefaultValue("16pt")]
        public string HourFontSize
        {
            get { return ViewState["HourFontSize"] == null ? "16pt" : (string) ViewState["HourFontSize"]; }
            set { ViewState["HourFontSize"] = value; }
        }

        /// <summary>
        /// Color of the line between cells inside an hour.
        /// </summary>
        [TypeConverter(typeof (WebColorConverter))]
        [Category("Appearance")]
        [Description("Color of the line between cells inside an hour.")]
        public Color HourHalfBorderColor
        {
            get { return ViewState["HourHalfBorderColor"] == null ? ColorTranslator.FromHtml("#F3E4B1") : (Color) ViewState["HourHalfBorderColor"]; }
            set { ViewState["HourHalfBorderColor"] = value; }
        }

        /// <summary>
        /// Background color of the hour names and the headers.
        /// </summary>
        [TypeConverter(typeof (WebColorConverter))]
        [Category("Appearance")]
        [Description("Background color of the hour names and the headers.")]
        public Color HourNameBackColor
        {
            get { return ViewState["HourNameBackColor"] == null ? ColorTranslator.FromHtml("#ECE9D8") : (Color) ViewState["HourNameBackColor"]; }
            set { ViewState["HourNameBackColor"] = value; }
        }

        /// <summary>
        /// Color of the line between hour names.
        /// </summary>
        [TypeConverter(typeof (WebColorConverter))]
        [Category("Appearance")]
        [Description("Color of the line between hour names.")]
        public Color HourNameBorderColor
        {
            get { return ViewState["HourNameBorderColor"] == null ? ColorTranslator.FromHtml("#ACA899") : (Color) ViewState["HourNameBorderColor"]; }
            set { ViewState["HourNameBorderColor"] = value; }
        }

        /// <summary>
        /// Width of the hour name column in pixels.
        /// </summary>
        [Category("Layout")]
        [Description("Width of the hour name column in pixels.")]
        [DefaultValue(40)]
        public int HourWidth
        {
            get { return ViewState["HourWidth"] == null ? 40 : (int) ViewState["HourWidth"]; }
            set { ViewState["HourWidth"] = value; }
        }

        /// <summary>
        /// Background color of the cells outside the business hours.
        /// </summary>
        [TypeConverter(typeof (WebColorConverter))]
        [Category("Appearance")]
        [Description("Background color of the cells outside the business hours.")]
        public Color NonBusinessBackColor
        {
            get { return ViewState["NonBusinessBackColor"] == null ? ColorTranslator.FromHtml("#FFF4BC") : (Color) ViewState["NonBusinessBackColor"]; }
            set { ViewState["NonBusinessBackColor"] = value; }
        }

        /// <summary>
        /// Whether the all-day events row is shown in the header.
        /// </summary>
        [Category("Appearance")]
        [Description("Whether the all-day events row is shown in the header.")]
        [DefaultValue(false)]
        public bool ShowAllDayEvents
        {
            get { return ViewState["ShowAllDayEvents"] == null ? false : (bool) ViewState["ShowAllDayEvents"]; }
            set { ViewState["ShowAllDayEvents"] = value; }
        }

        /// <summary>
        /// Whether the column header is shown.
        /// </summary>
        [Category("Appearance")]
        [Description("Whether the column header is shown.")]
        [DefaultValue(true)]
        public bool ShowHeader
        {
            get { return ViewState["ShowHeader"] == null ? true : (bool) ViewState["ShowHeader"]; }
            set { ViewState["ShowHeader"] = value; }
        }

        /// <summary>
        /// Whether the hour names are shown.
        /// </summary>
        [Category("Appearance")]
        [Description("Whether the hour names are shown.")]
        [DefaultValue(true)]
        public bool ShowHours
        {
            get { return ViewState["ShowHours"] == null ? true : (bool) ViewState["ShowHours"]; }
            set { ViewState["ShowHours"] = value; }
        }

        /// <summary>
        /// The time format of the hour names.
        /// </summary>
        [Category("Appearance")]
        [Description("The time format of the hour names.")]
        [DefaultValue(TimeFormat.Auto)]
        public TimeFormat TimeFormat
        {
            get { return ViewState["TimeFormat"] == null ? TimeFormat.Auto : (TimeFormat) ViewState["TimeFormat"]; }
            set { ViewState["TimeFormat"] = value; }
        }

        /// <summary>
        /// Whether events are drawn as boxes aligned to the cells (Always, ShortEventsOnly, Never).
        /// </summary>
        [Category("Appearance")]
        [Description("Whether events are drawn as boxes aligned to the cells (Always, ShortEventsOnly, Never).")]
        [DefaultValue(UseBoxesEnum.Always)]
        public UseBoxesEnum UseEventBoxes
        {
            get { return ViewState["UseEventBoxes"] == null ? UseBoxesEnum.Always : (UseBoxesEnum) ViewState["UseEventBoxes"]; }
            set { ViewState["UseEventBoxes"] = value; }
        }

        /// <summary>
        /// The view: Days (Days columns from StartDate), Day, Week, WorkWeek or Resources (Columns).
        /// </summary>
        [Category("Behavior")]
        [Description("The view: Days (Days columns from StartDate), Day, Week, WorkWeek or Resources (Columns).")]
        [DefaultValue(ViewTypeEnum.Days)]
        public ViewTypeEnum ViewType
        {
            get { return ViewState["ViewType"] == null ? ViewTypeEnum.Days : (ViewTypeEnum) ViewState["ViewType"]; }
            set { ViewState["ViewType"] = value; }
        }

        internal string[] ServerTagFields
        {
            get { return LoadTagFields(DataServerTagFields); }
        }

        internal string[] TagFields
        {
            get { return (string[]) ViewState["TagFields"]; }
        }

        /// <summary>
        /// Length of the visible hours.
        /// </summary>
        public TimeSpan Duration()
        {
            return VisibleEnd - VisibleStart;
        }

        public MemoryStream Export(ImageFormat format)
        {
            Bitmap bitmap = ExportBitmap();
            MemoryStream ms = new MemoryStream();
            bitmap.Save(ms, format);
            bitmap.Dispose();
            return ms;
        }

        public Bitmap ExportBitmap()
        {
            return new CalendarExport(this).Export();
        }

        /// <summary>
        /// Fills the event args with the defaults and lets BeforeEventRender change them.
        /// </summary>
        internal BeforeEventRenderEventArgs GetEva(Event e)
        {
            var eva = new BeforeEventRenderEventArgs(e, TagFields, ServerTagFields);
            // Timed events are white unless the handler says otherwise.
            eva.BackgroundColor = e.AllDay ? ColorTranslator.ToHtml(AllDayEventBackColor) : "#FFFFFF";
            eva.DurationBarColor = "blue";
            eva.DurationBarImageUrl = DurationBarImageUrl;
            eva.InnerHTML = e.Text;
            eva.ToolTip = e.Text;
            eva.EventClickEnabled = true;
            eva.EventDeleteEnabled = true;
            eva.EventMoveEnabled = true;
            eva.EventResizeEnabled = true;
            eva.EventRightClickEnabled = true;

            if (ContextMenu != null)
                eva.ContextMenuClientName = ContextMenu.ClientObjectName;

            OnBeforeEventRender(eva);
            return eva;
        }

        /// <summary>
        /// Whether the current culture writes right to left.
        /// </summary>
        public bool IsRtl()
        {
            return Thread.CurrentThread.CurrentCulture.TextInfo.IsRightToLeft;
        }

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

        /// <summary>
        /// The time cell starting at start in the given column (null in the days views). Cells in the business hours of a working day get BackColor, the others NonBusinessBackColor.
        /// </summary>
        internal BeforeCellRenderEventArgs OnBeforeCellRender(DateTime start, string column)
        {
            bool isBusiness = start.Hour >= BusinessBeginsHour && start.Hour < BusinessEndsHour && start.DayOfWeek != DayOfWeek.Saturday && start.DayOfWeek != DayOfWeek.Sunday;
            Color color = isBusiness ? BackColor : NonBusinessBackColor;

            var args = new BeforeCellRenderEventArgs(start, start.AddMinutes(CellDuration), column, isBusiness, ColorTranslator.ToHtml(color));
            if (BeforeCellRender != null)
            {
                BeforeCellRender(this, args);
            }
            return args;
        }

        internal void OnBeforeEventRender(BeforeEventRenderEventArgs ea)
        {
            if (BeforeEventRender != null)
            {
                BeforeEventRender(this, ea);
            }
        }

        internal void OnBeforeHeaderRender(BeforeHeaderRenderEventArgs ea)
        {
            if (BeforeHeaderRender != null)
            {
                BeforeHeaderRender(this, ea);
            }
        }

        private void OnDataSourceViewSelectCallback(IEnumerable retrievedData)
        {
            if (IsBoundUsingDataSourceID)
            {
                OnDataBinding(EventArgs.Empty);
            }
            PerformDataBinding(retrievedData);
        }

        private Event ParseDataItem(object dataItem)
        {
            DateTime daypilotStart;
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

            string daypilotText = DataBinder.GetPropertyValue(dataItem, DataTextField, null);
            string daypilotValue = DataBinder.GetPropertyValue(dataItem, DataValueField, null);

            string daypilotResource = null;
            if (!String.IsNullOrEmpty(DataColumnField))
                daypilotResource = DataBinder.GetPropertyValue(dataItem, DataColumnField, null);

            bool daypilotAllDay = false;
            if (!String.IsNullOrEmpty(DataAllDayField))
                daypilotAllDay = Convert.ToBoolean(DataBinder.GetPropertyValue(dataItem, DataAllDayField));

            string[] daypilotTags = null;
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

            return new Event(daypilotStart, daypilotEnd, daypilotValue, daypilotText, daypilotResource, daypilotTags, serverTags, daypilotAllDay) {Source = dataItem, Sort = sortValues};
        }

        protected override void PerformDataBinding(IEnumerable retrievedData)
        {
            Items = new ArrayList();

            if (DesignMode)
            {
                return;
            }

            base.PerformDataBinding(retrievedData);

            var recurEx = new List<RecurEx>();
            var recurEvs = new List<RecurEvent>();

            // The days shown: StartDate to EndDate, and in the resources view also the dates of the columns.
            DateTime rangeStart = StartDate;
            DateTime rangeEnd = EndDate.AddDays(1);
            if (ViewType == ViewTypeEnum.Resources)
            {
                foreach (Column c in Columns.GetColumns(HeaderLevels, true))
                {
                    if (c.Date == DateTime.MinValue)
                        continue;
                    if (c.Date < rangeStart)
                        rangeStart = c.Date;
                    if (c.Date.AddDays(1) > rangeEnd)
                        rangeEnd = c.Date.AddDays(1);
                }
            }

            if (retrievedData != null)
            {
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

                    if (String.IsNullOrEmpty(DataRecurrenceField))
                    {
                        if (BeforeEventRecurrence != null)
                        {
                            var args = new BeforeEventRecurrenceEventArgs(e, TagFields);
                            BeforeEventRecurrence(args);
                            if (args.Rule != null)
                            {
                                var rev = RecurEvent.FromRule(args.Rule, e.Start, e.End, e.Value, e);
                                rev.FirstDayOfWeek = Thread.CurrentThread.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
                                recurEvs.Add(rev);
                            }
                        }
                    }
                    else
                    {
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

                    if (e.End >= rangeStart && e.Start < rangeEnd)
                        Items.Add(e);

                }

                foreach (RecurEvent rev in recurEvs)
                {
                    foreach (RecurEx ex in recurEx)
                    {
                        rev.AddRecurexSilent(ex);
                    }

                    var master = (Event) rev.Tag;

                    foreach (Occurrence r in rev.Occurrences(rangeEnd))
                    {
                        Event m = new Event(r.Start, r.End, r.Id, master.Text, master.ResourceId, master.Tags, master.ServerTags, master.AllDay) {Source = master.Source};

                        Event targetEvent = m;

                        if (r.Modified)
                        {
                            targetEvent = (Event) r.Tag;
                        }

                        targetEvent.RecurrentMasterId = master.Value;
                        targetEvent.Recurrent = true;

                        if (targetEvent.End > rangeStart)
                            Items.Add(targetEvent);
                    }

                }

            }
        }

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
    }
}
