/*
 * Holds a discovered hub's id, name and IP address.
 */
namespace Torbelix.Automation.Pcl.Common.Discovery
{
    public class HubInfo
    {
        #region Properties

        public string UniqueId { get; set; }

        public string Name { get; set; }

        public string IpAddress { get; set; }

        /// <summary>
        /// Whitespace-only values count as missing, and UniqueId plays no part in the check.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return !string.IsNullOrWhiteSpace(IpAddress)
                    && !string.IsNullOrWhiteSpace(Name);
            }
        }

        #endregion
    }
}
