/*
 * Cloud MQTT broker host name and the global user name and password constants.
 */
namespace Torbelix.Automation.Pcl.Common.Communication.Mqtt
{
    public static class Constants
    {
        public const string TorbelixCloudMqttBroker = "mqtt-broker.example";
        public const string TorbelixGlobalMqttUserName = "";
        public const string TorbelixGlobalMqttPassword = "";
    }
}
