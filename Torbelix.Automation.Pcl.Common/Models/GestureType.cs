/*
 * Gesture directions plus Hold, with None at 0 for no gesture.
 */
namespace Torbelix.Automation.Pcl.Common.Models
{
    public enum GestureType
    {
        None    = 0,
        Left    = 1,
        Right   = 2,
        Up      = 3,
        Down    = 4,
        Hold    = 5
    }
}
