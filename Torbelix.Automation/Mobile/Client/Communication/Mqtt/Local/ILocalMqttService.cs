namespace Torbelix.Automation.Mobile.Client.Communication.Mqtt.Local
{
    /// <summary>
    /// The broker service that talks to the hub's own broker over the local network.
    /// </summary>
    public interface ILocalMqttService : IMqttServiceBase
    {
    }
}
