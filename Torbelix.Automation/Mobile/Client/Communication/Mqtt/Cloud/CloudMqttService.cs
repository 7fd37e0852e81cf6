namespace Torbelix.Automation.Mobile.Client.Communication.Mqtt.Cloud
{
    internal class CloudMqttService : MqttServiceBase, ICloudMqttService
    {
        /// <summary>
        /// brokerAddress is the cloud broker's host name.
        /// </summary>
        public CloudMqttService(string hubId, string brokerAddress) : base(hubId, brokerAddress)
        {
        }
    }
}
