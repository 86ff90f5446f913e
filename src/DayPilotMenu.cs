/*
 * Server control that builds a menu in the browser through registered scripts rather than through
 * HTML of its own, keeping its settings in ViewState. During OnLoad it builds a JsInitMenu from
 * itself, includes Common.js and Menu.js, and registers the script that creates the client object.
 * During Render it registers a second script from the same helper with the configuration. Render
 * uses the helper created in OnLoad, so the two must run in that order. Script URLs come from
 * GetResourceUrl, which picks embedded resources or a static directory.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;
using System.ComponentModel;
using DayPilot.Web.Ui.Ajax;

namespace DayPilot.Web.Ui
{
    /// <summary>
    /// ParseChildren(true, "MenuItems") makes markup nested inside the control tag fill the
    /// MenuItems collection instead of becoming child controls, and Themeable lets page themes set
    /// the properties.
    /// </summary>
    [Designer(typeof(global::System.Web.UI.Design.ControlDesigner))]
    [global::System.Drawing.ToolboxBitmap(typeof(global::System.Web.UI.WebControls.Menu))]
    [DefaultProperty(null)]
    [ParseChildren(true, "MenuItems"), PersistChildren(false)]
    [AspNetHostingPermission(System.Security.Permissions.SecurityAction.LinkDemand, Level = AspNetHostingPermissionLevel.Minimal)]
    [AspNetHostingPermission(System.Security.Permissions.SecurityAction.InheritanceDemand, Level = AspNetHostingPermissionLevel.Minimal)]
    [Themeable(true)]
    public class DayPilotMenu : Control
    {
        /// <summary>
        /// Kept in a readonly field rather than in ViewState like the settings below, so MenuItems
        /// returns this same instance for the life of the control.
        /// </summary>
        private readonly MenuItemCollection _items = new MenuItemCollection();

        #region Appearance

        /// <summary>
        /// Each ViewState-backed property here follows one pattern: a key named after the property,
        /// a fallback returned while the key is unset, and a cast on read, so a stored value must
        /// have the property's type; the fallback is never written back, so it is not persisted.
        /// </summary>
        [Category("Appearance")]
        [Description("Color of the menu background.")]
        [Obsolete("This property is ignored. Use CssClassPrefix to style the menu.")]
        [TypeConverter(typeof(WebColorConverter))]
        public Color MenuBackColor
        {
            get
            {
                if (ViewState["MenuBackColor"] == null)
                {
                    return ColorTranslator.FromHtml("#FFFFFF");
                }
                return (Color)ViewState["MenuBackColor"];
            }
            set
            {
                ViewState["MenuBackColor"] = value;
            }
        }

        [Category("Appearance")]
        [Description("Color of the menu border.")]
        [TypeConverter(typeof(WebColorConverter))]
        [Obsolete("This property is ignored. Use CssClassPrefix to style the menu.")]
        public Color MenuBorderColor
        {
            get
            {
                if (ViewState["MenuBorderColor"] == null)
                {
                    return ColorTranslator.FromHtml("#ACA899");
                }
                return (Color)ViewState["MenuBorderColor"];
            }
            set
            {
                ViewState["MenuBorderColor"] = value;
            }
        }

        [DefaultValue("Tahoma")]
        [Category("Appearance")]
        [Description("Menu font family, e.g. \"Tahoma\".")]
        [Obsolete("This property is ignored. Use CssClassPrefix to style the menu.")]
        public string MenuFontFamily
        {
            get
            {
                if (ViewState["MenuFontFamily"] == null)
                {
                    return "Tahoma";
                }
                return (string)ViewState["MenuFontFamily"];
            }
            set
            {
                ViewState["MenuFontFamily"] = value;
            }
        }

        [Category("Appearance")]
        [Description("Size of the menu font, e.g. \"8pt\".")]
        [DefaultValue("8pt")]
        [Obsolete("This property is ignored. Use CssClassPrefix to style the menu.")]
        public string MenuFontSize
        {
            get
            {
                if (ViewState["MenuFontSize"] == null)
                {
                    return "8pt";
                }
                return (string)ViewState["MenuFontSize"];
            }
            set
            {
                ViewState["MenuFontSize"] = value;
            }
        }

        [Category("Appearance")]
        [Description("Color of the menu item text.")]
        [Obsolete("This property is ignored. Use CssClassPrefix to style the menu.")]
        [TypeConverter(typeof(WebColorConverter))]
        public Color MenuItemColor
        {
            get
            {
                if (ViewState["MenuItemColor"] == null)
                {
                    return ColorTranslator.FromHtml("#2859AB");
                }
                return (Color)ViewState["MenuItemColor"];
            }
            set
            {
                ViewState["MenuItemColor"] = value;
            }
        }

        /// <summary>
        /// Unlike the colour and font settings around it, this one has no Obsolete attribute;
        /// "Event" is returned until a title is set.
        /// </summary>
        [Category("Appearance")]
        [Description("Title of the context menu (appears in the menu header).")]
        [DefaultValue("Event")]
        public string MenuTitle
        {
            get
            {
                if (ViewState["MenuTitle"] == null)
                {
                    return "Event";
                }
                return (string)ViewState["MenuTitle"];
            }
            set
            {
                ViewState["MenuTitle"] = value;
            }
        }

        [Category("Appearance")]
        [Description("Color of the menu header background.")]
        [TypeConverter(typeof(WebColorConverter))]
        [Obsolete("This property is ignored. Menu title can be styled using CSS.")]
        public Color MenuTitleBackColor
        {
            get
            {
                if (ViewState["MenuTitleBackColor"] == null)
                {
                    return ColorTranslator.FromHtml("#ECE9D8");
                }
                return (Color)ViewState["MenuTitleBackColor"];
            }
            set
            {
                ViewState["MenuTitleBackColor"] = value;
            }
        }

        [Category("Appearance")]
        [DefaultValue(false)]
        [Description("Enables or disables context menu title.")]
        public bool ShowMenuTitle
        {
            get
            {
                if (ViewState["ShowMenuTitle"] == null)
                {
                    return false;
                }
                return (bool)ViewState["ShowMenuTitle"];
            }
            set
            {
                ViewState["ShowMenuTitle"] = value;
            }
        }

        [Category("Behavior")]
        [Description("Z-index of the menu.")]
        [DefaultValue(10)]
        public int ZIndex
        {
            get
            {
                if (ViewState["ZIndex"] == null)
                {
                    return 10;
                }
                return (int)ViewState["ZIndex"];
            }
            set
            {
                ViewState["ZIndex"] = value;
            }
        }

        /// <summary>
        /// Has no fallback and returns null until a prefix is set.
        /// </summary>
        [Category("Appearance")]
        [Description("Specifies the prefix of the CSS classes that contain style definitions for the elements of this control.")]
        public string CssClassPrefix
        {
            get
            {
                return (string)ViewState["CssClassPrefix"]; 
            }
            set
            {
                ViewState["CssClassPrefix"] = value;
            }
        }

        [Category("Appearance")]
        [Description("Z-index of the menu.")]
        [DefaultValue(true)]
        public bool UseShadow
        {
            get {
                // An unset key counts as true, so only an explicit false turns the shadow off; the
                // || returns before the cast when the key is missing.
                return ViewState["UseShadow"] == null || (bool) ViewState["UseShadow"]; 
                 
            }
            set { ViewState["UseShadow"] = value; }
        }

        #endregion

        #region Behavior

        /// <summary>
        /// Null until set; GetResourceUrl treats null or empty as "./".
        /// </summary>
        [Description("Directory part of the URL where static resources are located (ending with a slash). E.g. '/resources/'.")]
        public string ResourcesPath
        {
            get { return (string) ViewState["ResourcesPath"]; }
            set { ViewState["ResourcesPath"] = value; }
        }

        [Description("Whether the resources (.js and image files) should be loaded statically (from a directory specified in ResourcesPath.")]
        [DefaultValue(false)]
        public bool ResourcesStatic
        {
            get { 
                if (ViewState["ResourcesStatic"] == null)
                {
                    return false;
                }
                return (bool)ViewState["ResourcesStatic"]; 
            }
            set { ViewState["ResourcesStatic"] = value; }
        }

        #endregion

        [Description("JavaScript instance name on the client-side. If it is not specified the control ClientID will be used.")]
        public string ClientObjectName
        {
            // A stored non-empty name wins, and an empty string is treated as unset; otherwise
            // null is returned in the designer and ClientID at run time.
            get
            {
                if (!String.IsNullOrEmpty(ViewState["ClientObjectName"] as string))
                {
                    return (string)ViewState["ClientObjectName"];
                }
                if (DesignMode)
                {
                    return null;
                }
                return ClientID;
            }
            set
            {
                ViewState["ClientObjectName"] = value;
            }
        }
        
        [PersistenceMode(PersistenceMode.InnerDefaultProperty)]
        public MenuItemCollection MenuItems
        {
            get { return _items; }
        }

        /// <summary>
        /// With ResourcesStatic off, returns the web resource URL for "DayPilot.Resources." + file,
        /// looked up against the assembly of DayPilotBubble. With it on, a trailing slash is added
        /// to ResourcesPath if missing, the file is appended and ResolveUrl makes the result usable
        /// from the page: ResourcesPath "/scripts" with "Menu.js" gives "/scripts/Menu.js", and an
        /// unset path gives "./Menu.js" resolved against the control.
        /// </summary>
        internal string GetResourceUrl(string file)
        {
            if (!ResourcesStatic)
            {
                return Page.ClientScript.GetWebResourceUrl(typeof (DayPilotBubble), "DayPilot.Resources." + file);
            }
            string path = ResourcesPath;
            if (string.IsNullOrEmpty(path))
                path = "./";
            if (!path.EndsWith("/"))
                path += '/';
            return ResolveUrl(path + file);
        }

        /// <summary>
        /// Set in OnLoad and read in Render, where GetConfig is called on it, so OnLoad must run
        /// before a non-design-mode Render.
        /// </summary>
        private JsInitMenu _jsi;

        /// <summary>
        /// The helper is created before base.OnLoad raises the Load event, while GetObject is
        /// called only after the Load handlers have run.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            _jsi = new JsInitMenu(this);

            base.OnLoad(e);
            ScriptManagerHelper.RegisterClientScriptInclude(this, typeof(DayPilotCalendar), "common.js", GetResourceUrl("Common.js"));
            ScriptManagerHelper.RegisterClientScriptInclude(this, typeof(DayPilotMenu), "menu.js", GetResourceUrl("Menu.js"));

            // The key appends "object" to ClientID and Render uses "config", so each menu instance
            // registers two startup scripts under keys distinct from other menus on the page.
            ScriptManagerHelper.RegisterStartupScript(this, typeof(DayPilotMenu), ClientID + "object", _jsi.GetObject(), false);
        }

        #region Events

        /// <summary>
        /// Writes no markup at run time and does not call base.Render, so nothing nested is output.
        /// In the designer a bordered div showing the control ID stands in, and the method returns
        /// before _jsi is touched.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            if (DesignMode)
            {
                writer.AddStyleAttribute("border", "1px solid black");
                writer.RenderBeginTag("div");
                writer.Write("DayPilotMenu Placeholder: " + this.ID);
                writer.RenderEndTag();
                return;
            }
           
            // Registered during rendering, later than the object script from OnLoad, so GetConfig
            // runs after the postback event handlers.
            ScriptManagerHelper.RegisterStartupScript(this, typeof(DayPilotMenu), ClientID + "config", _jsi.GetConfig(), false);
        }
        #endregion
    }
}
