/*
 * Bubble placement and corner shape choices; each defaults to its first member.
 */
namespace DayPilot.Web.Ui.Enums.Bubble
{
    public enum BubblePosition {
        EventTop,
        Mouse
    }

    public enum CornerShape {
        Regular,
        Rounded
    }

}
