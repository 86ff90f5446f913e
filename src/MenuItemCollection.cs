using System.Collections;

namespace DayPilot.Web.Ui
{
    /// <summary>
    /// The items of a DayPilotMenu. The code compiled from a page calls Add for each MenuItem tag;
    /// the typed indexer tells the parser which child type the collection holds.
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
