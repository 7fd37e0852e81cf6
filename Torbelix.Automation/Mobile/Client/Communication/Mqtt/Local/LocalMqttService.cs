namespace Torbelix.Automation.Mobile.Client.Communication.Mqtt.Local
{
    internal class LocalMqttService : MqttServiceBase, ILocalMqttService
    {
        /// <summary>
        /// brokerAddress is the hub's IP address.
        /// </summary>
        public LocalMqttService(string hubId, string brokerAddress) : base(hubId, brokerAddress)
        {
        }
    }
}
