using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Web.UI;
using System.Web.UI.WebControls;
using DayPilot.Web.Ui.Data;
using DayPilot.Web.Ui.Enums;
using DayPilot.Web.Ui.Enums.Scheduler;
using DayPilot.Web.Ui.Events;

namespace DayPilot.Web.Ui
{
    /// <summary>
    /// Scheduler control: time runs horizontally over DaysHorizontally days from StartDate, in
    /// cells of CellDuration minutes, under a time header of TimeHeaders group rows.
    /// </summary>
    [DefaultProperty(null)]
    [PersistChildren(false), ParseChildren(true)]
    [Themeable(true)]
    public class DayPilotScheduler : DataBoundControl
    {
        private readonly TimeHeaderCollection _timeHeaders = new TimeHeaderCollection();

        [Category("Rendering")]
        [Description("Use this event to modify time header cell properties before rendering.")]
        public event BeforeTimeHeaderRenderEventHandler BeforeTimeHeaderRender;

        /// <summary>
        /// Business hours start (hour of day).
        /// </summary>
        [DefaultValue(9)]
        [Category("Behavior")]
        [Description("Business hours start (hour of day).")]
        public int BusinessBeginsHour
        {
            get { return ViewState["BusinessBeginsHour"] == null ? 9 : (int) ViewState["BusinessBeginsHour"]; }
            set { ViewState["BusinessBeginsHour"] = value; }
        }

        /// <summary>
        /// Business hours end (hour of day). 24 or more keeps the cells up to midnight.
        /// </summary>
        [DefaultValue(18)]
        [Category("Behavior")]
        [Description("Business hours end (hour of day).")]
        public int BusinessEndsHour
        {
            get { return ViewState["BusinessEndsHour"] == null ? 18 : (int) ViewState["BusinessEndsHour"]; }
            set { ViewState["BusinessEndsHour"] = value; }
        }

        /// <summary>
        /// The calendar of DateTimeFormatInfo, i.e. of the current culture.
        /// </summary>
        [Browsable(false)]
        public System.Globalization.Calendar Calendar
        {
            get { return DateTimeFormatInfo.Calendar; }
        }

        /// <summary>
        /// Cell duration in minutes.
        /// </summary>
        [DefaultValue(60)]
        [Category("Layout")]
        [Description("Cell duration in minutes.")]
        public int CellDuration
        {
            get { return ViewState["CellDuration"] == null ? 60 : (int) ViewState["CellDuration"]; }
            set { ViewState["CellDuration"] = value; }
        }

        /// <summary>
        /// Cell width in pixels.
        /// </summary>
        [DefaultValue(40)]
        [Category("Layout")]
        [Description("Cell width in pixels.")]
        public int CellWidth
        {
            get { return ViewState["CellWidth"] == null ? 40 : (int) ViewState["CellWidth"]; }
            set { ViewState["CellWidth"] = value; }
        }

        /// <summary>
        /// The date format of the current culture.
        /// </summary>
        [Browsable(false)]
        public DateTimeFormatInfo DateTimeFormatInfo
        {
            get { return Thread.CurrentThread.CurrentCulture.DateTimeFormat; }
        }

        /// <summary>
        /// Number of days shown horizontally, starting at StartDate.
        /// </summary>
        [DefaultValue(1)]
        [Category("Behavior")]
        [Description("Number of days shown horizontally.")]
        public int DaysHorizontally
        {
            get { return ViewState["DaysHorizontally"] == null ? 1 : (int) ViewState["DaysHorizontally"]; }
            set { ViewState["DaysHorizontally"] = value; }
        }

        /// <summary>
        /// Background color of the time header cells.
        /// </summary>
        [DefaultValue("#ECE9D8")]
        [TypeConverter(typeof (WebColorConverter))]
        [Category("Appearance")]
        [Description("Background color of the time header cells.")]
        public Color HourNameBackColor
        {
            get { return ViewState["HourNameBackColor"] == null ? (Color) ColorTranslator.FromHtml("#ECE9D8") : (Color) ViewState["HourNameBackColor"]; }
            set { ViewState["HourNameBackColor"] = value; }
        }

        /// <summary>
        /// The first day of week resolved from WeekStarts (Auto uses the current culture).
        /// </summary>
        public DayOfWeek ResolvedWeekStart
        {
            get
            {
                // Sunday to Saturday have the values of DayOfWeek (see WeekStartsEnum).
                if (WeekStarts == WeekStartsEnum.Auto)
                    return Thread.CurrentThread.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
                return (DayOfWeek) WeekStarts;
            }
        }

        /// <summary>
        /// Whether to show non-business cells (weekends, and hours outside business hours).
        /// </summary>
        [DefaultValue(true)]
        [Category("Behavior")]
        [Description("Whether to show non-business cells (weekends, and hours outside business hours).")]
        public bool ShowNonBusiness
        {
            get { return ViewState["ShowNonBusiness"] == null || (bool) ViewState["ShowNonBusiness"]; }
            set { ViewState["ShowNonBusiness"] = value; }
        }

        /// <summary>
        /// The first day to be shown. Default is DateTime.Today.
        /// </summary>
        [Category("Behavior")]
        [Description("The first day to be shown. Default is DateTime.Today.")]
        public DateTime StartDate
        {
            get { return ViewState["StartDate"] == null ? DateTime.Today : (DateTime) ViewState["StartDate"]; }
            set { ViewState["StartDate"] = new DateTime(value.Year, value.Month, value.Day); }
        }

        /// <summary>
        /// The time format of the hour names.
        /// </summary>
        [DefaultValue(TimeFormat.Auto)]
        [Category("Appearance")]
        [Description("The time format of the hour names.")]
        public TimeFormat TimeFormat
        {
            get { return (ViewState["TimeFormat"] == null) ? TimeFormat.Auto : (TimeFormat) ViewState["TimeFormat"]; }
            set { ViewState["TimeFormat"] = value; }
        }

        /// <summary>
        /// Group rows of the time header, top to bottom, above the row of single cells.
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Category("Appearance")]
        [Description("Group rows of the time header, top to bottom.")]
        public TimeHeaderCollection TimeHeaders
        {
            get { return _timeHeaders; }
        }

        /// <summary>
        /// Resources shows resources as rows; Days shows days as rows and allows only Hour or None
        /// grouping in the time header.
        /// </summary>
        [DefaultValue(ViewTypeEnum.Resources)]
        [Category("Behavior")]
        [Description("Resources shows resources as rows; Days shows days as rows.")]
        public ViewTypeEnum ViewType
        {
            get { return ViewState["ViewType"] == null ? ViewTypeEnum.Resources : (ViewTypeEnum) ViewState["ViewType"]; }
            set { ViewState["ViewType"] = value; }
        }

        /// <summary>
        /// Determines the first day of week (Sunday/Monday/Auto).
        /// </summary>
        [DefaultValue(WeekStartsEnum.Auto)]
        [Description("Determines the first day of week (Sunday/Monday/Auto).")]
        public WeekStartsEnum WeekStarts
        {
            get { return ViewState["WeekStarts"] == null ? WeekStartsEnum.Auto : (WeekStartsEnum) ViewState["WeekStarts"]; }
            set { ViewState["WeekStarts"] = value; }
        }

        internal void DoBeforeTimeHeaderRender(BeforeTimeHeaderRenderEventArgs e)
        {
            if (BeforeTimeHeaderRender != null)
                BeforeTimeHeaderRender(this, e);
        }

        /// <summary>
        /// Left is the pixel position of time over the shown cells, CellWidth per cell: a cell
        /// hidden as non-business takes no width, and a time inside a shown cell falls in
        /// proportion. Example: with 60-minute cells of 40 pixels from 00:00, 01:30 gives 60.
        /// </summary>
        internal Pixels GetPixels(DateTime time)
        {
            var result = new Pixels();
            var cellcount = DaysHorizontally * 24 * 60 / CellDuration;

            for (var i = 0; i < cellcount; i++)
            {
                var start = StartDate.AddMinutes(CellDuration * i);
                if (start >= time)
                    break;
                if (!IsBusinessCell(start))
                    continue;

                var end = start.AddMinutes(CellDuration);
                if (time < end)
                {
                    result.Left += (int) ((time - start).TotalMinutes * CellWidth / CellDuration);
                    break;
                }
                result.Left += CellWidth;
            }
            return result;
        }

        /// <summary>
        /// The same rule as the time header's IncludeCell: with ShowNonBusiness off, weekends are
        /// hidden, and cells shorter than a day outside [BusinessBeginsHour, BusinessEndsHour).
        /// </summary>
        private bool IsBusinessCell(DateTime start)
        {
            if (ShowNonBusiness)
                return true;
            if (start.DayOfWeek == DayOfWeek.Sunday || start.DayOfWeek == DayOfWeek.Saturday)
                return false;
            if (CellDuration >= 1440)
                return true;

            var hour = start.TimeOfDay.TotalHours;
            return hour >= BusinessBeginsHour && (BusinessEndsHour >= 24 || hour < BusinessEndsHour);
        }
    }
}
