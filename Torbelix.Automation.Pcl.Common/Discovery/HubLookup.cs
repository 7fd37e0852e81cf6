/*
 * Pairs an integer message id with a hub's unique id string.
 */
namespace Torbelix.Automation.Pcl.Common.Discovery
{
    public class HubLookup
    {
        #region Properties

        public int MessageId { get; set; }

        public string HubUniqueId { get; set; }
        #endregion
    }
}
