namespace DayPilot.Web.Ui.Enums
{
    /// <summary>
    /// What choosing a menu item does. JavaScript, the first member, is the default.
    /// </summary>
    public enum MenuItemAction
    {
        JavaScript,
        PostBack,
        CallBack
    }
}
