/*
 * Assembly-internal enum of five conditions; InArray, value 0, is the default.
 */
namespace DayPilot.Web.Ui.Json
{
    enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
        
    }
}
