/*
 * Fetches device information from the hub over HTTP. GetDeviceInfo asks HubUtility for the hub IP
 * (passing 5000), fills it into the port-8800 URL through GetUri, and deserializes a 200 response
 * body from JSON into a TorbelixMqttMessage. Any other status, and any exception, yields null.
 */
using Torbelix.Automation.Client;
using Torbelix.Automation.Pcl.Common.Mqtt.Messages;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Torbelix.Automation.Mobile.Client.Communication
{
    public class HttpCommService
    {

        const string Get_DeviceInfo_Url = "http://{0}:8800/api/getdeviceinfo";

        /// <summary>
        /// string.Format puts the parameters into the {0} placeholders. A malformed result makes
        /// the Uri constructor throw, and GetDeviceInfo's catch turns that into null.
        /// </summary>
        static Uri GetUri(string rawUrl, params object[] parameters)
        {
            var uri = new Uri(string.Format(rawUrl, parameters));
            return uri;
        }

        public async Task<TorbelixMqttMessage> GetDeviceInfo()
        {
            try
            {
                string ip = HubUtility.GetHubIp(5000);
                var uri = GetUri(Get_DeviceInfo_Url, ip);
                using (HttpClient client = new HttpClient())
                {
                    var response = await client.GetAsync(uri);
                    // Only an exact 200 is accepted, so a 204 also ends in null.
                    if(response.StatusCode==System.Net.HttpStatusCode.OK)
                    {
                        var content = await response.Content.ReadAsStringAsync();
                        var info = Newtonsoft.Json.JsonConvert.DeserializeObject<TorbelixMqttMessage>(content);
                        return info;
                    }
                }
            }
            catch
            {
            }

            return null;
        }
    }
}
