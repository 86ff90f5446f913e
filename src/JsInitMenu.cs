/*
 * Turns a DayPilotMenu's server settings into two inline script blocks: the first declares a
 * global variable holding a new DayPilot.Menu client object, and the second assigns the menu items
 * and display options to that same variable. The first block must therefore reach the page before
 * the second runs.
 */
using System.Collections;
using System.Text;
using System.Web.UI;
using DayPilot.Web.Ui.Json;

[assembly: WebResource("DayPilot.Resources.Menu.js", "text/javascript")]
[assembly: WebResource("DayPilot.Resources.Bubble.js", "text/javascript")]

namespace DayPilot.Web.Ui
{
    /// <summary>
    /// Builds the two startup scripts of a DayPilotMenu: GetObject creates the client object
    /// (registered in OnLoad), GetConfig hands it the items and settings (registered in Render).
    /// </summary>
    internal class JsInitMenu
    {
        private readonly DayPilotMenu menu;

        internal JsInitMenu(DayPilotMenu menu)
        {
            this.menu = menu;
        }

        internal string GetObject()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<script type='text/javascript'>");
            // The name is written bare into the script, so it has to be a valid JavaScript
            // identifier for the block to parse.
            sb.AppendLine("var " + menu.ClientObjectName + " = new DayPilot.Menu();");
            sb.AppendLine("</script>");
            return sb.ToString();
        }

        internal string GetConfig()
        {
            // Each item becomes a hashtable with fixed lower-case keys, which the serializer
            // writes as one JSON object per item in menu order.
            ArrayList items = new ArrayList();
            foreach (MenuItem item in menu.MenuItems)
            {
                Hashtable i = new Hashtable();
                i["text"] = item.Text;
                // The action travels as its name: "JavaScript", "PostBack" or "CallBack".
                i["action"] = item.Action.ToString();
                i["command"] = item.Command;
                i["javaScript"] = item.JavaScript;
                items.Add(i);
            }

            string name = menu.ClientObjectName;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<script type='text/javascript'>");
            sb.AppendLine(name + ".items = " + SimpleJsonSerializer.Serialize(items) + ";");
            sb.AppendLine(name + ".cssClassPrefix = " + SimpleJsonSerializer.Serialize(menu.CssClassPrefix) + ";");
            // ZIndex is appended through its own ToString rather than the serializer, unlike the
            // other settings.
            sb.AppendLine(name + ".zIndex = " + menu.ZIndex + ";");
            sb.AppendLine(name + ".useShadow = " + SimpleJsonSerializer.Serialize(menu.UseShadow) + ";");
            sb.AppendLine(name + ".showMenuTitle = " + SimpleJsonSerializer.Serialize(menu.ShowMenuTitle) + ";");
            sb.AppendLine(name + ".menuTitle = " + SimpleJsonSerializer.Serialize(menu.MenuTitle) + ";");
            sb.AppendLine("</script>");
            return sb.ToString();
        }
    }
}
