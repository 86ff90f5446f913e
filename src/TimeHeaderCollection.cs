using System.Collections;

namespace DayPilot.Web.Ui
{
    /// <summary>
    /// The group rows of a DayPilotScheduler time header. The page parser adds the TimeHeader tags
    /// through IList.Add; the typed indexer tells it which child type the collection holds.
    /// </summary>
    public class TimeHeaderCollection : CollectionBase
    {
        public TimeHeader this[int index]
        {
            get { return (TimeHeader)List[index]; }
        }

        public void Add(TimeHeader item)
        {
            List.Add(item);
        }
    }
}
