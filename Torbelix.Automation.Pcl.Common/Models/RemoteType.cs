/*
 * Remote categories numbered implicitly: None 0, STB 1, AC 2, TV 3.
 */
namespace Torbelix.Automation.Pcl.Common.Models
{
    public enum RemoteType
    {
        None,
        STB,
        AC,
        TV,

    }
}
