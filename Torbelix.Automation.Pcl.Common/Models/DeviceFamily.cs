/*
 * Device families; GetDeviceFamily falls back to Unknown when parsing fails.
 */
namespace Torbelix.Automation.Pcl.Common.Models
{
    public enum DeviceFamily
    {
        Unknown = -1,
        Managed = 0,
        ESP     = 1,
    }
}
