using System.Collections;

namespace DayPilot.Web.Ui
{
    /// <summary>
    /// The items of a DayPilotMenu. The page parser adds the MenuItem tags through IList.Add; the
    /// typed indexer tells it which child type the collection holds.
    /// </summary>
    public class MenuItemCollection : CollectionBase
    {
        public MenuItem this[int index]
        {
            get { return (MenuItem)List[index]; }
        }

        public void Add(MenuItem item)
        {
            List.Add(item);
        }
    }
}
