using System.Collections;

namespace DayPilot.Web.Ui
{
    /// <summary>
    /// The settings the client lays the month out from. A handler that changes one of them makes an Auto update Full.
    /// </summary>
    public class DayPilotMonthCallBack
    {
        private readonly DayPilotMonth _month;

        public DayPilotMonthCallBack(DayPilotMonth month)
        {
            _month = month;
        }

        public string GetHash()
        {
            var settings = new ArrayList();
            settings.Add(_month.StartDate);
            settings.Add(_month.ViewType.ToString());
            settings.Add(_month.Weeks);
            settings.Add(_month.ShowWeekend);
            settings.Add(_month.WeekStarts.ToString());
            return _month.Hash(settings);
        }
    }
}
