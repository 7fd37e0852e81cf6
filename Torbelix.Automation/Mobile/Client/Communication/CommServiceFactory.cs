using Torbelix.Automation.Mobile.Client.Communication;

namespace Torbelix.Automation.Mobile.Client.Communication
{
    /// <summary>
    /// Mqtt communication provider factory
    /// </summary>
    public static class CommServiceFactory
    {
        /// <summary>
        /// Gets an implementation of ICommunicationService
        /// </summary>
        public static ICommunicationService GetCommunicationService()
        {           
            // Always returns null, so callers must check the result before use.
            return null;            
        }

        /// <summary>
        /// Gets the <see cref="HttpCommService"/> instance for communication with the server
        /// </summary>
        /// <returns></returns>
        public static HttpCommService GetLocalService()
        {
            // A new HttpCommService on every call; no instance is shared between callers.
            return new HttpCommService();
        }
    }
}
