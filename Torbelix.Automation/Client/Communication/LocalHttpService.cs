/*
 * Declares a service with a GetDevices method that constructs an HttpClient and returns nothing.
 */
using Torbelix.Automation.Pcl.Common.Communication.Messages;
using Newtonsoft.Json;
using System.Net.Http;

namespace Torbelix.Automation.Client.Communication
{
    public class LocalHttpService
    {
        public void GetDevices()
        {
            var client = new HttpClient();
        }
    }
}
