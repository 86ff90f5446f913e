using System.ComponentModel;
using DayPilot.Web.Ui.Enums;

namespace DayPilot.Web.Ui
{
    /// <summary>
    /// One item of a DayPilotMenu, declared in markup inside the menu tag.
    /// </summary>
    public class MenuItem
    {
        [Description("Text of the menu item.")]
        public string Text { get; set; }

        /// <summary>
        /// PostBack and CallBack make the calendar send EventMenuClick or TimeRangeMenuClick with
        /// Command; JavaScript runs the JavaScript property on the client.
        /// </summary>
        [DefaultValue(MenuItemAction.JavaScript)]
        [Description("What happens when the item is clicked.")]
        public MenuItemAction Action { get; set; }

        [Description("Command name passed to the server event handler (PostBack and CallBack actions).")]
        public string Command { get; set; }

        [Description("JavaScript code run when the item is clicked (JavaScript action). Variable 'e' holds the event or the selection.")]
        public string JavaScript { get; set; }
    }
}
