/*
 * Produces one inline script block that creates the month's DayPilot.Month client object, wires
 * its callback and postback functions to this control, assigns the layout, appearance, behavior
 * and data settings as properties, and finally calls init. Every assignment goes through Set,
 * which serializes the value to JSON and first turns a Color into an HTML color string. The cell
 * and header property lists are computed only when their render flags are set, and hashes of them
 * are sent alongside.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Web.UI;
using DayPilot.Utils;
using DayPilot.Web.Ui.Json;

[assembly: WebResource("DayPilot.Resources.Common.js", "text/javascript")]
[assembly: WebResource("DayPilot.Resources.Month.js", "text/javascript")]

namespace DayPilot.Web.Ui
{
    /// <summary>
    /// Writes the startup script that creates the month's client object (Month.js) and hands it the settings.
    /// </summary>
    internal class JsInitMonth
    {
        private readonly DayPilotMonth _month;
        /// <summary>
        /// The script accumulates here and GetCode only appends, so one instance serves one call; a
        /// second call would return the first script followed by another copy.
        /// </summary>
        private readonly StringBuilder _sb = new StringBuilder();

        internal JsInitMonth(DayPilotMonth month)
        {
            _month = month;
        }

        internal string GetCode()
        {
            DayPilotMonth m = _month;
            string name = m.ClientObjectName;

            _sb.AppendLine("<script type='text/javascript'>");
            _sb.AppendLine("var " + name + " = new DayPilot.Month('" + m.ClientID + "');");

            Set("clientName", name);
            // postBackFn later hands uniqueID to __doPostBack as the event target, so the page
            // routes the postback to this control.
            Set("uniqueID", m.UniqueID);
            // The callback reference is asynchronous (last argument true); it passes arg and ctx
            // through, sends results to DayPilot.Month.callBackResult and sends failures to
            // DayPilot.Month.callBackError.
            _sb.AppendLine(name + ".callBackFn = function(arg, ctx) { " + m.Page.ClientScript.GetCallbackEventReference(m, "arg", "DayPilot.Month.callBackResult", "ctx", "DayPilot.Month.callBackError", true) + "; };");
            // The returned string is discarded; the call is made so that the page emits the
            // __doPostBack function postBackFn relies on.
            m.Page.ClientScript.GetPostBackEventReference(m, null);
            _sb.AppendLine(name + ".postBackFn = function(arg) { __doPostBack(" + name + ".uniqueID, arg); };");

            // layout
            Set("startDate", m.StartDate);
            Set("viewType", m.ViewType);
            Set("weeks", m.Weeks);
            Set("weekStarts", m.WeekStartInt);
            Set("showWeekend", m.ShowWeekend);
            // The invariant culture keeps the width text independent of the server's culture.
            Set("width", m.Width.ToString(CultureInfo.InvariantCulture));
            Set("headerHeight", m.HeaderHeight);
            Set("cellHeaderHeight", m.CellHeaderHeight);
            Set("minCellHeight", m.MinCellHeight);
            Set("eventHeight", m.EventHeight);
            Set("eventStackingMode", m.EventStackingMode);
            Set("timeFormat", Hour.DetectTimeFormat(m.TimeFormat));
            // Day names follow the current thread culture and, as DateTimeFormatInfo lists them,
            // start with Sunday whatever weekStarts says.
            Set("dayNames", CultureInfo.CurrentCulture.DateTimeFormat.DayNames);
            // Twelve names in calendar order, so on the client index 0 holds month 1 and index 11
            // holds month 12.
            var monthNames = new ArrayList();
            for (int i = 1; i <= 12; i++)
            {
                monthNames.Add(Year.GetMonthName(i));
            }
            Set("monthNames", monthNames);

            // appearance
            Set("cssOnly", m.CssOnly);
            Set("cssClassPrefix", m.CssClassPrefix);
            Set("backColor", m.BackColor);
            Set("nonBusinessBackColor", m.NonBusinessBackColor);
            Set("borderColor", m.BorderColor);
            Set("innerBorderColor", m.InnerBorderColor);
            Set("headerBackColor", m.HeaderBackColor);
            Set("headerFontColor", m.HeaderFontColor);
            Set("headerFontFamily", m.HeaderFontFamily);
            Set("headerFontSize", m.HeaderFontSize);
            Set("cellHeaderBackColor", m.CellHeaderBackColor);
            Set("cellHeaderFontColor", m.CellHeaderFontColor);
            Set("cellHeaderFontFamily", m.CellHeaderFontFamily);
            Set("cellHeaderFontSize", m.CellHeaderFontSize);
            Set("eventBackColor", m.EventBackColor);
            Set("eventBorderColor", m.EventBorderColor);
            Set("eventFontColor", m.EventFontColor);
            Set("eventFontFamily", m.EventFontFamily);
            Set("eventFontSize", m.EventFontSize);
            Set("eventTimeFontColor", m.EventTimeFontColor);
            Set("eventTimeFontFamily", m.EventTimeFontFamily);
            Set("eventTimeFontSize", m.EventTimeFontSize);
            Set("eventStartTime", m.EventStartTime);
            Set("eventEndTime", m.EventEndTime);
            Set("eventTextAlignment", m.EventTextAlignment);
            Set("eventTextLeftIndent", m.EventTextLeftIndent);
            Set("eventTextLayer", m.EventTextLayer);
            Set("eventCorners", m.EventCorners);
            Set("showToolTip", m.ShowToolTip);
            Set("shadow", m.Shadow);

            // behavior
            Set("allowMultiSelect", m.AllowMultiSelect);
            Set("eventClickHandling", m.EventClickHandling);
            Set("eventClickJavaScript", m.EventClickJavaScript);
            Set("eventDoubleClickHandling", m.EventDoubleClickHandling);
            Set("eventDoubleClickJavaScript", m.EventDoubleClickJavaScript);
            Set("eventRightClickHandling", m.EventRightClickHandling);
            Set("eventRightClickJavaScript", m.EventRightClickJavaScript);
            Set("eventSelectHandling", m.EventSelectHandling);
            Set("eventSelectJavaScript", m.EventSelectJavaScript);
            Set("eventMoveHandling", m.EventMoveHandling);
            Set("eventMoveJavaScript", m.EventMoveJavaScript);
            Set("eventResizeHandling", m.EventResizeHandling);
            Set("eventResizeJavaScript", m.EventResizeJavaScript);
            Set("timeRangeSelectedHandling", m.TimeRangeSelectedHandling);
            Set("timeRangeSelectedJavaScript", m.TimeRangeSelectedJavaScript);
            Set("timeRangeDoubleClickHandling", m.TimeRangeDoubleClickHandling);
            Set("timeRangeDoubleClickJavaScript", m.TimeRangeDoubleClickJavaScript);
            Set("headerClickHandling", m.HeaderClickHandling);
            Set("headerClickJavaScript", m.HeaderClickJavaScript);
            Set("afterEventRenderJavaScript", m.AfterEventRenderJavaScript);
            Set("afterRenderJavaScript", m.AfterRenderJavaScript);
            Set("callBackErrorJavaScript", m.CallBackErrorJavaScript);
            Set("autoRefreshEnabled", m.AutoRefreshEnabled);
            Set("autoRefreshCommand", m.AutoRefreshCommand);
            Set("autoRefreshInterval", m.AutoRefreshInterval);
            Set("autoRefreshMaxCount", m.AutoRefreshMaxCount);
            // Linked menus and the bubble are referenced by the names of their client variables; a
            // control that is not set sends null.
            Set("contextMenu", m.ContextMenu != null ? m.ContextMenu.ClientObjectName : null);
            Set("contextMenuSelection", m.ContextMenuSelection != null ? m.ContextMenuSelection.ClientObjectName : null);
            Set("bubble", m.Bubble != null ? m.Bubble.ClientObjectName : null);

            // data
            Set("tagFields", m.TagFields);
            Set("sortDirections", m.SortFields.Directions);
            Set("events", m.GetEvents());
            // Both lists are built only when IsBeforeCellRenderHandler or
            // IsBeforeHeaderRenderHandler is true; otherwise they stay null, and null is what gets
            // sent and hashed.
            List<Hashtable> cells = null;
            List<Hashtable> headers = null;
            if (m.IsBeforeCellRenderHandler)
            {
                cells = m.GetCells();
            }
            if (m.IsBeforeHeaderRenderHandler)
            {
                headers = m.GetHeaders();
            }
            Set("cellProperties", cells);
            Set("headerProperties", headers);
            // One hash covers the callback state and one covers each property list, computed even
            // when a list is null.
            var hashes = new Hashtable();
            hashes["callBack"] = m.CallBack.GetHash();
            hashes["cells"] = m.Hash(cells);
            hashes["headers"] = m.Hash(headers);
            Set("hashes", hashes);
            Set("selectedEvents", m.GetSelectedEvents());
            Set("clientState", m.ClientState);

            // init comes last, after all the assignments above, so the client object starts with
            // its full configuration.
            _sb.AppendLine(name + ".init();");
            _sb.AppendLine("</script>");
            return _sb.ToString();
        }

        /// <summary>
        /// Writes one assignment on the client variable; a Color is converted first, so ARGB 255,
        /// 0, 0 with no known name gives #FF0000, a named color gives its name, and Color.Empty
        /// gives an empty string.
        /// </summary>
        private void Set(string property, object value)
        {
            if (value is Color)
            {
                value = ColorTranslator.ToHtml((Color) value);
            }
            _sb.AppendLine(_month.ClientObjectName + "." + property + " = " + SimpleJsonSerializer.Serialize(value) + ";");
        }
    }
}
