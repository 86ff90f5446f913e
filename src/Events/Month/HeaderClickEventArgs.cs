/*
 * Reads the clicked day from the "day" parameter and keeps the request's extra data in Data.
 */
using System;
using DayPilot.Json;

namespace DayPilot.Web.Ui.Events.Month
{
    public class HeaderClickEventArgs : DayPilotEventArgs
    {
        private DayOfWeek _dayOfWeek;

        internal HeaderClickEventArgs(JsonData parameters, JsonData data)
        {
            LoadDayOfWeekFromJavaScript((int)parameters["day"]);
            Data = data;
        }

        /// <summary>
        /// Maps the JavaScript day number, 0 for Sunday up to 6 for Saturday, case by case; a plain
        /// enum cast would accept 7 silently, while here anything outside 0 to 6 throws
        /// ArgumentException. For example, 3 gives Wednesday.
        /// </summary>
        private void LoadDayOfWeekFromJavaScript(int dayOfWeekJavaScript)
        {
            switch (dayOfWeekJavaScript)
            {
                case 0:
                    DayOfWeek = DayOfWeek.Sunday;
                    break;
                case 1:
                    DayOfWeek = DayOfWeek.Monday;
                    break;
                case 2:
                    DayOfWeek = DayOfWeek.Tuesday;
                    break;
                case 3:
                    DayOfWeek = DayOfWeek.Wednesday;
                    break;
                case 4:
                    DayOfWeek = DayOfWeek.Thursday;
                    break;
                case 5:
                    DayOfWeek = DayOfWeek.Friday;
                    break;
                case 6:
                    DayOfWeek = DayOfWeek.Saturday;
                    break;
                default:
                    throw new ArgumentException("Can't parse number to DayOfWeek: " + dayOfWeekJavaScript);
            }            
        }

        public DayOfWeek DayOfWeek
        {
            get { return _dayOfWeek; }
            set { _dayOfWeek = value; }
        }
    }
}
