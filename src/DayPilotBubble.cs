/*
 * An ASP.NET server control that sets up a client-side DayPilot.Bubble object and serves its
 * content on demand through ASP.NET client callbacks. Every setting lives in ViewState, and its
 * getter returns a default when the key is unset. OnLoad registers the Common.js and Bubble.js
 * includes and the callback script. OnPreRender then emits a startup script that creates the
 * JavaScript object from the final property values. When the browser asks for content,
 * RaiseCallbackEvent turns the JSON argument into one of four RenderEventArgs subtypes, raises the
 * events, and stores the resulting InnerHTML in callbackResult, which GetCallbackResult hands
 * back. Render writes markup only in the designer.
 */
namespace DayPilot.Web.Ui {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Security.Permissions;
    using System.Web;
    using System.Web.UI;

    using System.Text;
    using System.Drawing.Design;

    using DayPilot.Web.Ui.Enums.Bubble;
    using DayPilot.Web.Ui.Events.Bubble;
    using DayPilot.Web.Ui.Ajax;

    [ToolboxBitmap(typeof(System.Web.UI.WebControls.View))]
    [System.Web.UI.Themeable(true)]
    [AspNetHostingPermission(SecurityAction.InheritanceDemand, Level = AspNetHostingPermissionLevel.Minimal)]
    [AspNetHostingPermission(SecurityAction.LinkDemand, Level = AspNetHostingPermissionLevel.Minimal)]
    public class DayPilotBubble : Control, ICallbackEventHandler {
        /// <summary>
        /// Holds the HTML produced by the latest RaiseCallbackEvent. ASP.NET calls
        /// GetCallbackResult after RaiseCallbackEvent in the same callback request, so this field
        /// carries the result between the two calls. It is an empty string until a callback has
        /// run.
        /// </summary>
        private string callbackResult = String.Empty;

        #region Events

        /// <summary>
        /// For each callback, RaiseCallbackEvent raises at most one of these typed events, chosen
        /// by the runtime type of the parsed arguments. The obsolete RenderContent event below is
        /// raised before it for every bubble type.
        /// </summary>
        public event RenderCellBubbleHandler RenderCellBubble;
        [Obsolete("Use a specific Render*Bubble event instead.")]
        public event RenderEventHandler RenderContent;
        public event RenderEventBubbleHandler RenderEventBubble;
        public event RenderResourceBubbleHandler RenderResourceBubble;
        public event RenderTimeBubbleHandler RenderTimeBubble;

       
        #endregion

        #region Extraction
        /// <summary>
        /// Gets the C, T and E (+ID) from the callback or postback argument
        /// </summary>
        private RenderEventArgs extractArguments(string ea) {

            // The first four characters select the bubble kind and the remainder carries
            // '&'-separated parts. For example, "EVE:12&abc" gives type "EVE:" and parts ["12",
            // "abc"]. An argument shorter than four characters makes Substring throw before the
            // switch is reached.
            string type = ea.Substring(0, 4);
            string idString = ea.Substring(4);

            string[] idParts = idString.Split('&');


            switch (type) {
                case "EVE:":
                    return new RenderEventBubbleEventArgs(idParts);
                case "CEL:":
                    return new RenderCellBubbleEventArgs(idParts);
                case "TIM:":
                    return new RenderTimeBubbleEventArgs(idParts);
                case "RES:":
                    return new RenderResourceBubbleEventArgs(idParts);
            }

            // Any prefix other than the four listed ends here, so a malformed argument surfaces as
            // an exception rather than as null.
            throw new ArgumentException("Unknown PostBack/CallBack parameter type : '" + type + "'");
        }

        private RenderEventArgs ExtractArgumentsJSON(string ea) {
            // The deserialized object's "type" field picks the subclass, and each subclass
            // constructor receives the whole JsonData to read its own fields.
            DayPilot.Json.JsonData data = Json.SimpleJsonDeserializer.Deserialize(ea);

            switch ((string)data["type"]) {
                case "Event":
                    return new RenderEventBubbleEventArgs(data);
                case "Resource":
                    return new RenderResourceBubbleEventArgs(data);
                case "Cell":
                    return new RenderCellBubbleEventArgs(data);
                case "Time":
                    return new RenderTimeBubbleEventArgs(data);
            }

            // An unknown type throws, and because RaiseCallbackEvent does not catch it, the
            // callback fails with no content.
            throw new Exception("Unrecognized bubble type.");
        }
        
        #endregion

        #region Properties

        #region Appearance

        /// <summary>
        /// Specifies the prefix of the CSS classes that contain style definitions for the elements of this control.
        /// </summary>
        [Category("Appearance"), Description("Specifies the prefix of the CSS classes that contain style definitions for the elements of this control.")]
        public string CssClassPrefix {
            get {
                // Returns null when unset; jsObject then writes an empty quoted string for
                // cssClassPrefix, because concatenating null yields "".
                return (string) ViewState["CssClassPrefix"];
            }
            set {
                ViewState["CssClassPrefix"] = value;
            }
        }

        /// <summary>
        /// Whether to ignore all style properties. Only CSS styling will be used.
        /// </summary>
        [Category("Appearance"), DefaultValue(false), Description("Whether to ignore all style properties. Only CSS styling will be used.")]
        public bool CssOnly {
            get {
                if (ViewState["CssOnly"] == null)
                    return false;
                return (bool)ViewState["CssOnly"];
            }
            set {
                ViewState["CssOnly"] = value;
            }
        }
        /// <summary>
        /// Milliseconds to wait before the bubble appears (after mouseovering the events).
        /// </summary>
        [Category("Appearance"), Description("Milliseconds to wait before the bubble appears (after mouseovering the events).")]
        public int ShowAfter {
            get {
                // Defaults to 500 ms. jsObject emits this value inside quotes, so the client
                // receives it as a string, unlike zIndex.
                if (ViewState["ShowAfter"] == null)
                    return 500;
                return (int)ViewState["ShowAfter"];
            }
            set {
                ViewState["ShowAfter"] = value;
            }
        }
        /// <summary>
        /// Milliseconds to wait before the bubble disappears (after mousouting the event or the bubble).
        /// </summary>
        [Category("Appearance"), Description("Milliseconds to wait before the bubble disappears (after mousouting the event or the bubble).")]
        public int HideAfter {
            get {
                if (ViewState["HideAfter"] == null)
                    return 500;
                return (int)ViewState["HideAfter"];
            }
            set {
                ViewState["HideAfter"] = value;
            }
        }

        /// <summary>
        /// Width of the bubble in pixels (height is adjusted automatically).
        /// </summary>
        [Category("Appearance"), Description("Width of the bubble in pixels (height is adjusted automatically).")]
        public int Width {
            get {
                // Defaults to 200. A value of 0 suppresses the width both in the init script and
                // in the design-time preview.
                if (ViewState["Width"] == null)
                    return 200;
                return (int)ViewState["Width"];
            }
            set {
                ViewState["Width"] = value;
            }
        }

        /// <summary>
        /// Should the bubble have a border?
        /// </summary>
        [Category("Appearance"), Description("Should the bubble have a border?")]
        public bool UseBorder {
            get {
                // A missing value counts as true, so the border is on by default and only an
                // explicit false turns it off. UseShadow and ShowLoadingLabel use the same
                // pattern.
                return ((ViewState["UseBorder"] == null) || (bool)ViewState["UseBorder"]);
            }
            set {
                ViewState["UseBorder"] = value;
            }
        }

        /// <summary>
        /// Color of the bubble background.
        /// </summary>
        [Category("Appearance"), Description("Color of the bubble background."), TypeConverter(typeof(System.Web.UI.WebControls.WebColorConverter))]
        public System.Drawing.Color BackColor {
            get {
                if (ViewState["BackColor"] == null)
                    return ColorTranslator.FromHtml("#FFFFFF");
                return (System.Drawing.Color)ViewState["BackColor"];
            }
            set {
                ViewState["BackColor"] = value;
            }
        }

        /// <summary>
        /// Color of the bubble border.
        /// </summary>
        [Category("Appearance"), Description("Color of the bubble border."), TypeConverter(typeof(System.Web.UI.WebControls.WebColorConverter))]
        public System.Drawing.Color BorderColor {
            get {
                if (ViewState["BorderColor"] == null)
                    return ColorTranslator.FromHtml("#000000");
                return (System.Drawing.Color) ViewState["BorderColor"];
            }
            set {
                ViewState["BorderColor"] = value;
            }
        }

        /// <summary>
        /// Should the bubble have a shadow?
        /// </summary>
        [Category("Appearance"), Description("Should the bubble have a shadow?")]
        public bool UseShadow {
            get {
                return ((ViewState["UseShadow"] == null) || (bool)ViewState["UseShadow"]);
            }
            set {
                ViewState["UseShadow"] = value;
            }
        }

        [Category("Appearance"), DefaultValue(Enums.Bubble.CornerShape.Regular), Description("Corner look: regular or rounded. Rounded corners are not supported in IE up to IE 8.")]
        public DayPilot.Web.Ui.Enums.Bubble.CornerShape Corners {
            get {
                // The enum value reaches the client by its name, because jsObject concatenates it
                // into the script as text.
                if (ViewState["Corners"] == null)
                    return DayPilot.Web.Ui.Enums.Bubble.CornerShape.Regular;
                return (DayPilot.Web.Ui.Enums.Bubble.CornerShape)ViewState["Corners"];
            }
            set {
                ViewState["Corners"] = value;
            }
        }

        #endregion

        #region Behavior

        /// <summary>
        /// Preferred position of the bubble. 'EventTop' places the bubble above the event if there is enough space, otherwise below the event. 'Mouse' places the bubble at the current mouse position.
        /// </summary>
        [Category("Behavior"), DefaultValue(DayPilot.Web.Ui.Enums.Bubble.BubblePosition.EventTop), Description("Preferred position of the bubble. 'EventTop' places the bubble above the event if there is enough space, otherwise below the event. 'Mouse' places the bubble at the current mouse position.")]
        public DayPilot.Web.Ui.Enums.Bubble.BubblePosition Position {
            get {
                // Defaults to EventTop. Like Corners, the value is written to the client by its
                // enum name.
                if (ViewState["Position"] == null)
                    return DayPilot.Web.Ui.Enums.Bubble.BubblePosition.EventTop;
                return (DayPilot.Web.Ui.Enums.Bubble.BubblePosition) ViewState["Position"];
            }
            set {
                ViewState["Position"] = value;
            }
        }


        /// <summary>
        /// Whether the loading label is shown while the content is being loaded.
        /// </summary>
        [Category("Behavior"), Description("Should the bubble have a border?")]
        public bool ShowLoadingLabel {
            get {
                return ((ViewState["ShowLoadingLabel"] == null) || (bool)ViewState["ShowLoadingLabel"]);
            }
            set {
                ViewState["ShowLoadingLabel"] = value;
            }
        }



        /// <summary>
        /// Z-index of the bubble.
        /// </summary>
        [Category("Behavior"), DefaultValue(10), Description("Z-index of the bubble.")]
        public int ZIndex {
            get {
                if (ViewState["ZIndex"] == null)
                    return 10;
                return (int)ViewState["ZIndex"];
            }
            set {
                ViewState["ZIndex"] = value;
            }
        }

        #endregion

        #region Layout

        /// <summary>
        /// JavaScript instance name on the client-side. If it is not specified the control ClientID will be used.
        /// </summary>
        [Description("JavaScript instance name on the client-side. If it is not specified the control ClientID will be used.")]
        public string ClientObjectName {
            get {
                // An empty string counts as not specified. In that case the run-time value is
                // ClientID and the design-time value is null. The result becomes a JavaScript
                // variable name in jsObject, so it has to be a valid identifier.
                bool clientIdSpecified = (!String.IsNullOrEmpty(ViewState["ClientObjectName"] as string));
                if (clientIdSpecified)
                    return (string)ViewState["ClientObjectName"];
                if (DesignMode) return null;
                
                return ClientID;

            }
            set {
                ViewState["ClientObjectName"] = value;
            }
        }

        #endregion

        #region Resources

        /// <summary>
        /// Text that appear while loading the content from the server.
        /// </summary>
        [DefaultValue("Loading..."), Description("Text that appear while loading the content from the server.")]
        public string LoadingText {
            get {
                // Also returns the default after being set to null, because a null ViewState entry
                // is indistinguishable from an unset one. The text appears in the init script and
                // in the design-time preview.
                if (ViewState["LoadingText"] == null)
                    return "Loading...";
                return (string)ViewState["LoadingText"];
            }
            set {
                ViewState["LoadingText"] = value;
            }
        }

        /// <summary>
        /// Directory part of the URL where static resources are located (ending with a slash). E.g. '/resources/'.
        /// </summary>
        [Description("Directory part of the URL where static resources are located (ending with a slash). E.g. '/resources/'.")]
        public string ResourcesPath {
            get {
                return (string)ViewState["ResourcesPath"];
            }
            set {
                ViewState["ResourcesPath"] = value;
            }
        }

        /// <summary>
        /// Whether the resources (.js and image files) should be loaded statically (from a directory specified in ResourcesPath.
        /// </summary>
        [DefaultValue(false), Description("Whether the resources (.js and image files) should be loaded statically (from a directory specified in ResourcesPath.")]
        public bool ResourcesStatic {
            get {
                if (ViewState["ResourcesStatic"] == null)
                    return false;
                return (bool)ViewState["ResourcesStatic"];
            }
            set {
                ViewState["ResourcesStatic"] = value;
            }
        }

        /// <summary>
        /// In static mode, builds a URL from ResourcesPath, or "./" when it is empty, and adds a
        /// trailing slash if one is missing. For example, "~/res" plus "Bubble.js" becomes
        /// "~/res/Bubble.js" before ResolveUrl. Otherwise it returns a WebResource URL for the
        /// embedded resource "DayPilot.Resources." plus the file name, looked up in the assembly of
        /// DayPilotBubble.
        /// </summary>
        internal string GetResourceUrl(string file) {
            if (ResourcesStatic) {
                string dir = ResourcesPath;
                if (String.IsNullOrEmpty(dir))
                    dir = "./";
                if (!dir.EndsWith("/"))
                    dir += '/';
                return ResolveUrl(dir + file);
            }
            else {
                return Page.ClientScript.GetWebResourceUrl(typeof(DayPilotBubble), "DayPilot.Resources." + file);
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// Part of ICallbackEventHandler. It returns whatever the preceding RaiseCallbackEvent
        /// stored, or an empty string if none ran.
        /// </summary>
        public string GetCallbackResult() {
            return callbackResult;
        }

        /// <summary>
        /// Builds the script block that creates and configures the client object. Booleans are
        /// lowercased so they become JavaScript true or false literals, and enum values are written
        /// by name inside quotes. Optional settings such as width and border are omitted rather
        /// than written empty.
        /// </summary>
        private string jsObject() {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<script type='text/javascript'>");
            sb.AppendLine("var " + ClientObjectName + " = new DayPilot.Bubble();");
            sb.AppendLine(ClientObjectName + ".uniqueID = '" + UniqueID + "';");
            sb.AppendLine(ClientObjectName + ".cssClassPrefix = '" + CssClassPrefix + "';");
            sb.AppendLine(ClientObjectName + ".cssOnly = " + CssOnly.ToString().ToLower() + ";");
            sb.AppendLine(ClientObjectName + ".clientObjectName = '" + ClientObjectName + "';");
            sb.AppendLine(ClientObjectName + ".corners = '" + Corners + "';");
            
            sb.AppendLine(ClientObjectName + ".showLoadingLabel = " + ShowLoadingLabel.ToString().ToLower() + ";");
            sb.AppendLine(ClientObjectName + ".loadingText = '" + LoadingText + "';");

            sb.AppendLine(ClientObjectName + ".useShadow = " + UseShadow.ToString().ToLower() + ";");
            sb.AppendLine(ClientObjectName + ".position = '" + Position + "';");

            // showAfter and hideAfter are quoted, so they reach the client as strings, while
            // zIndex on the next lines is written as a bare number.
            sb.AppendLine(ClientObjectName + ".showAfter = '" + ShowAfter + "';");

            sb.AppendLine(ClientObjectName + ".hideAfter = '" + HideAfter + "';");
            sb.AppendLine(ClientObjectName + ".zIndex = " + ZIndex + ";");

            // With the default Width of 200 this line emits width = '200px'. A Width of 0 leaves
            // the property unset on the client object.
            if (Width != 0) {
                sb.AppendLine(ClientObjectName + ".width = '" + String.Format("{0}px", Width) + "';");
            }

            // When UseBorder is false no border line is emitted at all, so BorderColor has no
            // effect.
            if (UseBorder) {
                sb.AppendLine(ClientObjectName + ".border = '" + String.Format("1px solid {0}", ColorTranslator.ToHtml(BorderColor)) + "';");
            }

            sb.AppendLine(ClientObjectName + ".backgroundColor = '" + ColorTranslator.ToHtml(BackColor) + "';");

            sb.AppendLine("</script>");
            return sb.ToString();
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
            // Common.js is registered with the DayPilotCalendar type and the key "common.js".
            // Bubble.js uses this control's own type and key. Common.js is registered first, so
            // its include comes before Bubble.js.
            ScriptManagerHelper.RegisterClientScriptInclude(this, typeof(DayPilotCalendar), "common.js", GetResourceUrl("Common.js"));
            ScriptManagerHelper.RegisterClientScriptInclude(this, typeof(DayPilotBubble), "bubble.js", GetResourceUrl("Bubble.js"));
            // The returned script string is discarded. The call is kept for its side effect:
            // GetCallbackEventReference makes ASP.NET register its client callback script on the
            // page, which the bubble's requests rely on.
            this.Page.ClientScript.GetCallbackEventReference(this, null, null, null, null, true);
        }

        protected override void OnPreRender(EventArgs e) {
            base.OnPreRender(e);
            // The key is built from ClientID, so each bubble on a page gets its own init script.
            // jsObject must run after the properties are final, after the postback event
            // handlers, which is why it runs in OnPreRender.
            ScriptManagerHelper.RegisterStartupScript(this, typeof(DayPilotBubble), this.ClientID + "_init", jsObject(), false);
        }

        /// <summary>
        /// Called by ASP.NET with the raw argument sent by the client. Parsing uses the JSON path
        /// only, so an argument that is not valid JSON, or has an unknown type, throws from here.
        /// </summary>
        public void RaiseCallbackEvent(string eventArgument) {

            RenderEventArgs e = ExtractArgumentsJSON(eventArgument);

            // The obsolete event receives every bubble type and runs before the typed handler, so
            // a typed handler sees and can overwrite any InnerHTML set here.
            if (RenderContent != null) {
                RenderContent(this, e);
            }

            // The else-if chain stops at the first type that matches and has a subscriber, so
            // exactly one typed handler runs at most.
            if (e is RenderCellBubbleEventArgs && RenderCellBubble != null) {
                RenderCellBubble(this, (RenderCellBubbleEventArgs)e);
            }
            else if (e is RenderEventBubbleEventArgs && RenderEventBubble != null) {
                RenderEventBubble(this, (RenderEventBubbleEventArgs)e);
            }
            else if (e is RenderResourceBubbleEventArgs && RenderResourceBubble != null) {
                RenderResourceBubble(this, (RenderResourceBubbleEventArgs)e);
            }
            else if (e is RenderTimeBubbleEventArgs && RenderTimeBubble != null) {
                RenderTimeBubble(this, (RenderTimeBubbleEventArgs)e);
            }

            // Whatever the handlers left in InnerHTML is stored for GetCallbackResult. If no
            // handler is subscribed, this is the value the argument object was created with.
            callbackResult = e.InnerHTML;
        }

        protected override void Render(System.Web.UI.HtmlTextWriter writer) {

            // Only the designer gets markup: a div using ClientID, the background, the optional
            // width and border, 4px padding and LoadingText. At run time this override writes
            // nothing, and the bubble exists only as the script object from OnPreRender.
            if (DesignMode) {
                writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);

                if (Width != 0) {
                    writer.AddStyleAttribute(HtmlTextWriterStyle.Width, String.Format("{0}px", Width));
                }

                writer.AddStyleAttribute(HtmlTextWriterStyle.BackgroundColor, ColorTranslator.ToHtml(BackColor));

                if (UseBorder) {
                    writer.AddStyleAttribute("border", String.Format("1px solid {0}", ColorTranslator.ToHtml(BorderColor)));
                }
                writer.AddStyleAttribute(HtmlTextWriterStyle.Padding, "4px");
                writer.AddStyleAttribute(HtmlTextWriterStyle.Cursor, "default");
                writer.RenderBeginTag(HtmlTextWriterTag.Div);
                writer.Write(LoadingText);
                writer.RenderEndTag();
            }
        }
    }
}
