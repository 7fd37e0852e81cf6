namespace Torbelix.Automation.Mobile.Client.Communication.Mqtt.Cloud
{
    /// <summary>
    /// The broker service that reaches the hub through the cloud broker.
    /// </summary>
    public interface ICloudMqttService : IMqttServiceBase
    {
    }
}
