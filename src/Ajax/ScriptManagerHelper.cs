/*
 * Forwards script registration for a control to its page's ClientScriptManager.
 */
using System;
using System.Web.UI;

namespace DayPilot.Web.Ui.Ajax
{
    /// <summary>
    /// Registers the controls' scripts with the page's ClientScriptManager.
    /// </summary>
    internal class ScriptManagerHelper
    {
        /// <summary>
        /// The control must already be on a Page. Registering the same type and key again keeps
        /// only the first script.
        /// </summary>
        internal static void RegisterClientScriptInclude(Control control, Type type, string key, string url)
        {
            control.Page.ClientScript.RegisterClientScriptInclude(type, key, url);
        }

        internal static void RegisterStartupScript(Control control, Type type, string key, string script, bool addScriptTags)
        {
            control.Page.ClientScript.RegisterStartupScript(type, key, script, addScriptTags);
        }
    }
}
