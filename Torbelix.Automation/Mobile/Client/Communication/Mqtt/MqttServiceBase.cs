/*
 * Keeps a two-connection MQTT session with one home-automation hub: one client publishes commands
 * and one receives the hub's replies, and both come as new instances from the Xamarin
 * DependencyService. Start connects the publisher first, then the subscriber, hooks the callbacks,
 * and finally subscribes to six hub-to-client topics scoped by the hub id. Incoming messages go
 * through OnSubClientMessageReceived. It saves device registration replies addressed to this
 * instance's generated client id into App.Database on the main thread, shows a toast, and raises
 * MessageRecieved. Each outgoing Send/Set method builds a message stamped with that client id and
 * sends it through PublishMessage on a ClientToHub topic for the same hub.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Torbelix.Automation.Client;
using Torbelix.Automation.Mobile.Client.Models;
using Torbelix.Automation.Pcl.Common;
using Torbelix.Automation.Pcl.Common.Communication.Messages;
using Torbelix.Automation.Pcl.Common.Communication.Mqtt;
using Torbelix.Automation.Pcl.Common.Models;
using Xamarin.Forms;

namespace Torbelix.Automation.Mobile.Client.Communication.Mqtt
{
    /// <summary>
    /// The constructor is protected, so instances come only from derived classes. Those classes can
    /// override the subscription list, the message handler and the connection-closed hook, which
    /// are all virtual.
    /// </summary>
    internal class MqttServiceBase : IMqttServiceBase
    {
        /// <summary>
        /// Hub id that is combined with a topic type in every topic this class subscribes to or
        /// publishes on, so one instance talks to exactly one hub.
        /// </summary>
        readonly string _hubId;
        /// <summary>
        /// Broker address given to StartAsync of both the publishing and the subscribing client.
        /// </summary>
        readonly string _brokerAddress;
        /// <summary>
        /// Per-instance identity. It is sent as ClientId in outgoing messages and compared against
        /// DestinationId of incoming registration replies to decide whether a reply belongs to this
        /// instance.
        /// </summary>
        readonly string _clientId;

        protected MqttServiceBase(string hubId, string brokerAddress)
        {
            _hubId = hubId;
            _brokerAddress = brokerAddress;
            // A fresh GUID on each construction means a new instance does not accept registration
            // replies that were addressed to an earlier one.
            _clientId = Guid.NewGuid().ToString();
            // NewInstance asks DependencyService for a separate object on each call, so PubClient
            // and SubClient are two independent connections rather than one shared singleton.
            PubClient = DependencyService.Get<IMqttCommClient>(DependencyFetchTarget.NewInstance);
            SubClient = DependencyService.Get<IMqttCommClient>(DependencyFetchTarget.NewInstance);
        }

        /// <summary>Gets a value indicating whether both clients are connected.</summary>
        public bool IsConnected => SubClient != null && SubClient.IsConnected && PubClient != null && PubClient.IsConnected;

        /// <summary>Starts this message processing client </summary>
        public async Task Start()
        {
            // The publisher is awaited to completion before the subscriber starts. If this
            // StartAsync throws, the subscriber is never started and no topics are subscribed.
            await PubClient.StartAsync(_brokerAddress);
            // The publisher gets only the connection-closed callback. It subscribes to nothing, so
            // it has no message handler to hook.
            PubClient.HookActions(OnClientConnectionClosed);

            await SubClient.StartAsync(_brokerAddress);
            // Only the subscriber routes incoming messages to OnSubClientMessageReceived. Both
            // clients share the same closed callback.
            SubClient.HookActions(OnSubClientMessageReceived, OnClientConnectionClosed);

            // Subscribing comes last, after the subscriber's StartAsync has completed and its
            // handler is hooked, so messages arriving on the new subscriptions already have a
            // handler.
            SubcribeForMessages();
        }

        /// <summary>Starts this message processing client </summary>
        public async Task Start(string userName, string password)
        {
            // Same sequence as the parameterless Start, except that both clients connect with the
            // same user name and password.
            await PubClient.StartAsync(_brokerAddress, userName, password);
            PubClient.HookActions(OnClientConnectionClosed);

            await SubClient.StartAsync(_brokerAddress, userName, password);
            SubClient.HookActions(OnSubClientMessageReceived, OnClientConnectionClosed);

            SubcribeForMessages();
        }

        /// <summary>Stops this message processing client </summary>
        public async Task StopAsync()
        {
            // Stops the publisher first and then the subscriber. No topics are unsubscribed here
            // before the subscriber stops.
            await PubClient.StopAsync();
            await SubClient.StopAsync();
        }

        /// <summary>Subscribes for alert messages </summary>
        protected virtual void SubcribeForMessages()
        {
            // SubClient is filled in the constructor from DependencyService. This guard makes the
            // method return silently when no instance was supplied, rather than throwing.
            if (SubClient is null)
            {
                return;
            }
            // Six hub-to-client topics, each built from a topic type plus _hubId and passed as one
            // array. An override that changes this list would normally change
            // UnsubcribeForMessages to match.
            SubClient.SubscribeForMessages(
                new[]
                {
                    MqttTopics.ToMqttTopic(MqttTopicType.HubToClient_DeviceInfoFeedback, _hubId),
                    MqttTopics.ToMqttTopic(MqttTopicType.HubToClient_DeviceRegistrationReply, _hubId),
                    MqttTopics.ToMqttTopic(MqttTopicType.HubToClient_DevicePointInfoFeedback, _hubId),
                    MqttTopics.ToMqttTopic(MqttTopicType.HubToClient_HubInfoReply, _hubId),
                    MqttTopics.ToMqttTopic(MqttTopicType.HubToClient_EventInfo, _hubId),
                    MqttTopics.ToMqttTopic(MqttTopicType.HubToClient_GestureEventInfo, _hubId)
                }
            );
        }

        /// <summary>Unsubscribes for alert messages </summary>
        protected virtual void UnsubcribeForMessages()
        {
            if (SubClient is null)
            {
                return;
            }
            // The same six topics as SubcribeForMessages, here passed as separate arguments rather
            // than one array.
            SubClient.UnsubscribeForMessages(
                MqttTopics.ToMqttTopic(MqttTopicType.HubToClient_DeviceInfoFeedback, _hubId),
                MqttTopics.ToMqttTopic(MqttTopicType.HubToClient_DeviceRegistrationReply, _hubId),
                MqttTopics.ToMqttTopic(MqttTopicType.HubToClient_DevicePointInfoFeedback, _hubId),
                MqttTopics.ToMqttTopic(MqttTopicType.HubToClient_HubInfoReply, _hubId),
                MqttTopics.ToMqttTopic(MqttTopicType.HubToClient_EventInfo, _hubId),
                MqttTopics.ToMqttTopic(MqttTopicType.HubToClient_GestureEventInfo, _hubId)
            );
        }

        /// <summary>Called when [message recieved].</summary>
        /// <param name="message">The message.</param>
        protected virtual void OnSubClientMessageReceived(DeviceMessageBase message)
        {
            // A null message is dropped before anything else, so it never reaches MessageRecieved
            // subscribers.
            if ( message is null )
            {
                return;
            }

            // Only registration replies are turned into stored devices. Every other message type
            // falls straight through to RaiseMessageRecieved.
            if ( message.MessageType == DeviceMessageType.DeviceRegReplied )
            {
                // A managed device message already carries a complete DeviceInfo, so it is saved
                // as received rather than rebuilt.
                if ( message is ManagedDeviceMessage mMessage )
                {
                    var device = mMessage.Device;
                    if ( device is null )
                    {
                        return;
                    }
                    // Both ids are trimmed and upper-cased invariantly, so " ab12-cd " matches
                    // "AB12-CD". A null or different DestinationId returns here, which also skips
                    // the toast and the MessageRecieved event for this message.
                    if ( mMessage.DestinationId == null || mMessage.DestinationId.Trim().ToUpperInvariant() != _clientId.Trim().ToUpperInvariant() )
                    {
                        return;
                    }
                    // The save is queued onto the UI thread and this method does not wait for it.
                    // The lambda captures the device that was just checked.
                    Device.BeginInvokeOnMainThread(
                        () =>
                        {
                            App.Database.SaveDevice( device );
                        } );
                }
                else if ( message is EspDeviceMessage espMessage )
                {
                    // Esp messages carry flat fields instead of a DeviceInfo, so a DeviceInfo is
                    // built here, with UniqueId taken from the sender's ClientId field.
                    if ( espMessage.DeviceType == DeviceType.Esp_Rgb_Controller )
                    {
                        // An Esp_Rgb_Controller announcement is expanded into three points on pins 1 to 3.
                        // Only the on/off point starts active; color and brightness start inactive.
                        var device = new DeviceInfo
                        {
                            DeviceType = espMessage.DeviceType,
                            HostName = espMessage.HostName,
                            LocalIp = espMessage.LocalIp,
                            UniqueId = espMessage.ClientId,
                            PointInfos = new List<DevicePointInfo>
                            {
                                new DevicePointInfo
                                {
                                    // Every point gets the announced host name as its DeviceName,
                                    // so the three points of one controller share a name and
                                    // differ only by type and pin.
                                    DeviceName = espMessage.HostName,
                                    PointType = DevicePointType.On_Off,
                                    IsActive = true,
                                    Pin = 1
                                },
                                new DevicePointInfo
                                {
                                    DeviceName = espMessage.HostName,
                                    PointType = DevicePointType.RGB,
                                    IsActive = false,
                                    Pin = 2
                                },
                                new DevicePointInfo
                                {
                                    DeviceName = espMessage.HostName,
                                    PointType = DevicePointType.Dimmer,
                                    IsActive = false,
                                    Pin = 3
                                }
                            }
                        };
                        // The device object is built before this address check. On a mismatch it
                        // is discarded and the method returns without a toast or event.
                        if ( espMessage.DestinationId == null || espMessage.DestinationId.Trim().ToUpperInvariant() != _clientId.Trim().ToUpperInvariant() )
                        {
                            return;
                        }
                        Device.BeginInvokeOnMainThread(
                            () =>
                            {
                                App.Database.SaveDevice( device );
                            } );
                    }
                    else if ( espMessage.DeviceType == DeviceType.ESP_Dimmer )
                    {
                        // An ESP_Dimmer becomes a device with one active Wl_Dimmer point on pin 1.
                        var device = new DeviceInfo
                        {
                            DeviceType = espMessage.DeviceType,
                            HostName = espMessage.HostName,
                            LocalIp = espMessage.LocalIp,
                            UniqueId = espMessage.ClientId,
                            PointInfos = new List<DevicePointInfo>
                            {
                                new DevicePointInfo
                                {
                                    // Again the point name is the host name reported in the
                                    // announcement.
                                    DeviceName = espMessage.HostName,
                                    PointType = DevicePointType.Wl_Dimmer,
                                    IsActive = true,
                                    Pin = 1
                                }
                            }
                        };
                        // Same trimmed, case-insensitive DestinationId check as the other
                        // branches; a mismatch returns before saving.
                        if ( espMessage.DestinationId == null || espMessage.DestinationId.Trim().ToUpperInvariant() != _clientId.Trim().ToUpperInvariant() )
                        {
                            return;
                        }
                        Device.BeginInvokeOnMainThread(
                            () =>
                            {
                                App.Database.SaveDevice( device );
                            } );

                    }
                    else if ( espMessage.DeviceType == DeviceType.ESP_STB_IR ||
                             espMessage.DeviceType == DeviceType.ESP_AC_Controller ||
                             espMessage.DeviceType == DeviceType.IRBlaster )
                    {
                        // STB IR, AC controller and IR blaster devices share one point type, with a single
                        // active point on pin 1.
                        var device = new DeviceInfo
                        {
                            DeviceType = espMessage.DeviceType,
                            HostName = espMessage.HostName,
                            LocalIp = espMessage.LocalIp,
                            UniqueId = espMessage.ClientId,
                            PointInfos = new List<DevicePointInfo>
                            {
                                new DevicePointInfo()
                                {
                                    // As in the other Esp branches, DeviceName mirrors HostName.
                                    DeviceName = espMessage.HostName,
                                    PointType = DevicePointType.GenericIR_Blaster,
                                    IsActive = true,
                                    Pin = 1
                                }
                            }
                        };
                        // Same DestinationId match against _clientId; replies addressed elsewhere
                        // return here.
                        if ( espMessage.DestinationId == null || espMessage.DestinationId.Trim().ToUpperInvariant() != _clientId.Trim().ToUpperInvariant() )
                        {
                            return;
                        }
                        Device.BeginInvokeOnMainThread(
                            () =>
                            {
                                App.Database.SaveDevice( device );
                            } );
                    }
                }
                else if ( message is GestureEventMessage gestureEventMessage )
                {
                    // A gesture device gets a single active Gesture point on pin 1. No HostName,
                    // LocalIp or point DeviceName is set, because the message fields used here do
                    // not supply them.
                    var device = new DeviceInfo
                    {
                        DeviceType = gestureEventMessage.DeviceType,
                        UniqueId = gestureEventMessage.ClientId,
                        PointInfos = new List<DevicePointInfo>
                            {
                                new DevicePointInfo()
                                {
                                    PointType = DevicePointType.Gesture,
                                    IsActive = true,
                                    Pin = 1
                                }
                            }
                    };
                    // Same address check as the other registration branches, done after the
                    // DeviceInfo has been built.
                    if ( gestureEventMessage.DestinationId == null || gestureEventMessage.DestinationId.Trim().ToUpperInvariant() != _clientId.Trim().ToUpperInvariant() )
                    {
                        return;
                    }
                    Device.BeginInvokeOnMainThread(
                        () =>
                        {
                            App.Database.SaveDevice( device );
                        } );
                }

                // The toast runs for every DeviceRegReplied that was not returned early above,
                // including Esp messages whose device type matches none of the branches, which are
                // shown but not saved.
                Device.BeginInvokeOnMainThread(
                    () =>
                    {
                        // The toast names the device type from message.DeviceType through
                        // GetTorbelixDeviceName. It runs on the UI thread after the queued save.
                        UserMessageHelper.ShowToast($"New Device info received: {message.DeviceType.GetTorbelixDeviceName()}");
                    } );
            }

            // Raised for every non-null message that was not returned early, including
            // registration replies that were saved. Handlers run on whatever thread delivered the
            // message, not on the UI thread.
            RaiseMessageRecieved(message);
        }

        /// <summary>Called when [client connection closed].</summary>
        protected virtual void OnClientConnectionClosed()
        {
            
        }

        /// <summary>
        /// Both clients are assigned once in the constructor. The private setters keep derived
        /// classes from swapping them.
        /// </summary>
        protected IMqttCommClient PubClient { get; private set; }
        protected IMqttCommClient SubClient { get; private set; }


        /// <summary>
        /// Occurs when a new alert message is received
        /// </summary>
        public event EventHandler<DeviceMessageBase> MessageRecieved;

        /// <summary>
        /// Raises the MessageRecieved event
        /// </summary>
        /// <param name="message">The alert message to be sent on the MessageRecieved event</param>
        private void RaiseMessageRecieved(DeviceMessageBase message)
        {
            // The null-conditional call makes raising the event with no subscribers a no-op.
            // Handlers run synchronously inside this call.
            MessageRecieved?.Invoke(this, message);
        }

        /// <summary>Publishes a new message</summary>
        /// <param name="topic">The topic on which the message is to be published</param>
        /// <param name="message">The message to be published</param>
        public void PublishMessage(string topic, DeviceMessageBase message)
        {
            // Every Set and Send method in this class publishes through here. A missing publisher
            // therefore makes all of them drop their message silently.
            if ( PubClient is null )
            {
                return;
            }
            // The topic is passed through unchanged. Callers in this class build it with
            // MqttTopics.ToMqttTopic and _hubId.
            PubClient.PublishMessage(topic, message);
        }

        /// <summary>Sets the on off command.</summary>
        /// <param name="model">The model.</param>
        public void SetOnOffCommand(DevicePointModel model)
        {
            // Addresses the parent device by its unique id and describes one point: name, pin, the
            // model's State and PointType, always marked active.
            var message = new ManagedDeviceMessage
            {
                MessageId = Guid.NewGuid().ToString(),
                MessageType = DeviceMessageType.DeviceCommand,
                ClientId = _clientId,
                DestinationId = model.ParentDeviceUniqueId,
                Device = new DeviceInfo()
                {
                    HostName = model.DeviceName,
                    PointInfos = new List<DevicePointInfo>()
                    {
                        new DevicePointInfo()
                        {
                            DeviceName = model.DeviceName,
                            Pin = model.Pin,
                            State = model.State,
                            IsActive = true,
                            PointType = model.PointType
                        }
                    }
                }
            };
            // Every device command in this class, whether on/off, dimmer, IR, thermostat or alert,
            // shares the ClientToHub_DeviceCommand topic. The message type and content tell the
            // commands apart.
            PublishMessage(MqttTopics.ToMqttTopic(MqttTopicType.ClientToHub_DeviceCommand, _hubId), message);
        }

        /// <summary>Sets the dimmer command.</summary>
        /// <param name="model">The model.</param>
        public void SetDimmerCommand(DevicePointModel model)
        {
            // Unlike the on/off command, this point carries DimmerSteps instead of State, and its
            // type is fixed to Dimmer regardless of the model's PointType.
            var message = new ManagedDeviceMessage
            {
                MessageId = Guid.NewGuid().ToString(),
                MessageType = DeviceMessageType.DeviceCommand,
                ClientId = _clientId,
                DestinationId = model.ParentDeviceUniqueId,
                Device = new DeviceInfo()
                {
                    HostName = model.DeviceName,
                    PointInfos = new List<DevicePointInfo>()
                    {
                        new DevicePointInfo()
                        {
                            // The point type is set explicitly here, so a model whose own
                            // PointType is something else is still sent as a Dimmer.
                            PointType = DevicePointType.Dimmer,
                            DeviceName = model.DeviceName,
                            Pin = model.Pin,
                            DimmerSteps = model.DimmerSteps,
                            IsActive = true
                        }
                    }
                }
            };
            PublishMessage(MqttTopics.ToMqttTopic(MqttTopicType.ClientToHub_DeviceCommand, _hubId), message);
        }

        /// <summary>
        /// Sets the light dimmer command.
        /// </summary>
        public void SetWl_DimmerCommand( DevicePointModel model )
        {
            // This is the same as SetDimmerCommand but tagged Wl_Dimmer.
            var message = new ManagedDeviceMessage
            {
                MessageId = Guid.NewGuid().ToString(),
                MessageType = DeviceMessageType.DeviceCommand,
                ClientId = _clientId,
                DestinationId = model.ParentDeviceUniqueId,
                Device = new DeviceInfo()
                {
                    HostName = model.DeviceName,
                    PointInfos = new List<DevicePointInfo>()
                    {
                        new DevicePointInfo()
                        {
                            // Fixed to Wl_Dimmer, the same point type that the ESP_Dimmer
                            // registration branch assigns.
                            PointType = DevicePointType.Wl_Dimmer,
                            DeviceName = model.DeviceName,
                            Pin = model.Pin,
                            DimmerSteps = model.DimmerSteps,
                            IsActive = true
                        }
                    }
                }
            };
            PublishMessage( MqttTopics.ToMqttTopic( MqttTopicType.ClientToHub_DeviceCommand, _hubId ), message );
        }

        /// <summary>Sends the ir code message.</summary>
        /// <param name="code">The code.</param>
        /// <param name="protocol">The protocol.</param>
        /// <param name="deviceUniqueId">The device unique identifier.</param>
        /// <param name="bitLength">Length of the bit.</param>
        public void SendIrCodeMessage(uint[] code, Pcl.Common.IR.STB.StbIRProtocolType protocol, string deviceUniqueId, int bitLength)
        {
            // CodeLength comes from the array itself, so a 67-entry code sends CodeLength 67
            // alongside the separately supplied Bits. A null code throws on code.Length before
            // anything is published.
            var message = new EspDeviceIrMessage
            {
                ClientId = _clientId,
                DestinationId = deviceUniqueId,
                Code = code,
                Protocol = protocol,
                MessageType = DeviceMessageType.DeviceCommand,
                Bits = bitLength,
                CodeLength = code.Length
            };
            // IR codes go out on the same device command topic, addressed by the device unique id
            // passed in.
            PublishMessage(MqttTopics.ToMqttTopic(MqttTopicType.ClientToHub_DeviceCommand, _hubId), message);
        }

        /// <summary>Sends the device registration request.</summary>
        public void SendDeviceRegistrationRequest()
        {
            // The request carries no DestinationId. The hub's reply is expected back on the
            // registration reply topic, where OnSubClientMessageReceived accepts it only if its
            // DestinationId equals this _clientId.
            var message = new ManagedDeviceMessage
            {
                MessageId = Guid.NewGuid().ToString(),
                MessageType = DeviceMessageType.DeviceRegRequested,
                ClientId = _clientId
            };
            // Uses a dedicated registration-request topic rather than the device command topic.
            PublishMessage(MqttTopics.ToMqttTopic(MqttTopicType.ClientToHub_DeviceRegistrationReq, _hubId), message);
        }

        /// <summary>Sends the room devices information request.</summary>
        public void SendRoomDevicesInfoRequest(IEnumerable<DeviceModel> devices)
        {
            // Publishes one info request per device, each addressed by the device's UniqueId. An
            // empty sequence publishes nothing.
            foreach ( var d in devices )
            {
                var deviceInfoFetchMessage = new ManagedDeviceMessage
                {
                    ClientId = _clientId,
                    DestinationId = d.UniqueId,
                    MessageType = DeviceMessageType.DeviceInfoRequested
                };
                // Each request is published as soon as it is built, so devices are queried in the
                // order the sequence yields them.
                PublishMessage(MqttTopics.ToMqttTopic(MqttTopicType.ClientToHub_DeviceCommand, _hubId), deviceInfoFetchMessage);
            }
        }

        /// <summary>Sends the hub information request.</summary>
        public void SendHubInfoRequest()
        {
            // A plain base message is enough, because the request carries only its id, type and
            // sender.
            var message = new DeviceMessageBase()
            {
                MessageId = Guid.NewGuid().ToString(),
                MessageType = DeviceMessageType.HubInfoRequest,
                ClientId = _clientId
            };
            // Uses its own HubInfoRequest topic. The reply topic HubToClient_HubInfoReply is among
            // the six subscribed at start.
            PublishMessage(MqttTopics.ToMqttTopic(MqttTopicType.ClientToHub_HubInfoRequest, _hubId), message);
        }

        /// <summary>
        /// Sends the on/off state and target temperature to one device, addressed by the model's
        /// UniqueId.
        /// </summary>
        public void SendThermostatCommand( DeviceModel model, bool state, int setTemperature )
        {
            var message = new EspThermostatMessage
            {
                MessageId = Guid.NewGuid().ToString(),
                MessageType = DeviceMessageType.DeviceCommand,
                ClientId = _clientId,
                DestinationId = model.UniqueId,
                State = state,
                Temperature = setTemperature
            };
            PublishMessage(MqttTopics.ToMqttTopic(MqttTopicType.ClientToHub_DeviceCommand, _hubId), message);
        }

        /// <summary>
        /// Sends one bool to one device, addressed by the model's UniqueId.
        /// </summary>
        public void SendLaserAlertOnOffCommand( DeviceModel model, bool state )
        {
            // The single state flag drives both fields, so alerts are enabled and armed together,
            // or disabled together.
            var message = new EspDeviceAlertMessage
            {
                MessageId = Guid.NewGuid().ToString(),
                MessageType = DeviceMessageType.DeviceCommand,
                ClientId = _clientId,
                DestinationId = model.UniqueId,
                EnableAlerts = state,
                AlertState = state
            };
            PublishMessage(MqttTopics.ToMqttTopic(MqttTopicType.ClientToHub_DeviceCommand, _hubId), message);
        }

        /// <summary>
        /// Wraps one event, including its selected device actions, in a single-item list and sends
        /// it as Event_New.
        /// </summary>
        public void SendNewEventData(EventModel eventModel)
        {
            // The event is converted through ToEventInfo with eventOnly false, so its selected
            // device actions travel with it.
            var message = new EventMessage
            {
                MessageId = Guid.NewGuid().ToString(),
                MessageType = DeviceMessageType.Event_New,
                ClientId = _clientId,
                Events = new List<EventModelInfo>
                {
                    ToEventInfo(eventModel)
                }
            };
            PublishMessage(MqttTopics.ToMqttTopic(MqttTopicType.ClientToHub_EventRequest, _hubId), message);
        }

        /// <summary>
        /// Builds a single-event Event_Delete message from an EventModel.
        /// </summary>
        public void SendDeleteEvent(EventModel eventModel)
        {
            // For a delete, eventOnly is true, so only the event header, including UniqueId, is
            // sent and DeviceActions stays unset.
            var message = new EventMessage
            {
                MessageId = Guid.NewGuid().ToString(),
                MessageType = DeviceMessageType.Event_Delete,
                ClientId = _clientId,
                Events = new List<EventModelInfo>
                {
                    ToEventInfo(eventModel, true)
                }
            };
            PublishMessage(MqttTopics.ToMqttTopic(MqttTopicType.ClientToHub_EventRequest, _hubId), message);
        }
        /// <summary>
        /// Overload that deletes from an already converted info.
        /// </summary>
        public void SendDeleteEvent( EventModelInfo eventModelInfo )
        {
            // The info is sent as given, without conversion or filtering, so any device actions it
            // holds are included.
            var message = new EventMessage
            {
                MessageId = Guid.NewGuid().ToString(),
                MessageType = DeviceMessageType.Event_Delete,
                ClientId = _clientId,
                Events = new List<EventModelInfo>
                {
                    eventModelInfo
                }
            };
            PublishMessage(MqttTopics.ToMqttTopic(MqttTopicType.ClientToHub_EventRequest, _hubId), message);
        }

        /// <summary>
        /// Requests the hub's event list on the event topic.
        /// </summary>
        public void SendGetEventsRequest()
        {
            // The request carries no Events list, only the id, type and sender.
            var message = new EventMessage
            {
                MessageId = Guid.NewGuid().ToString(),
                MessageType = DeviceMessageType.Events_Get,
                ClientId = _clientId
            };
            PublishMessage(MqttTopics.ToMqttTopic(MqttTopicType.ClientToHub_EventRequest, _hubId), message);
        }

        /// <summary>
        /// This copies the event header. Device actions are copied only when eventOnly is false and
        /// the list exists; otherwise DeviceActions stays unset rather than empty. Null and unticked
        /// actions are skipped, so three actions with one null give two infos.
        /// </summary>
        private static EventModelInfo ToEventInfo(EventModel eventModel, bool eventOnly = false)
        {
            var eventModelInfo = new EventModelInfo
            {
                Name = eventModel.Name,
                Date = eventModel.Date,
                DaySelection = eventModel.DaySelection,
                Description = eventModel.Description,
                IsRecurring = eventModel.IsRecurring,
                Time = eventModel.Time,
                UniqueId = eventModel.UniqueId
            };
            if ( !eventOnly && eventModel.DeviceActions != null )
            {
                var actionInfos = new List<EventActionInfo>();
                foreach ( var action in eventModel.DeviceActions )
                {
                    if ( action is null || !action.IsSelected )
                    {
                        continue;
                    }

                    actionInfos.Add(new EventActionInfo
                    {
                        DeviceId = action.DeviceId,
                        DevicePointId = action.DevicePointId,
                        DevicePointType = action.DevicePointType,
                        DevicePointUniquePin = action.DevicePointUniquePin,
                        DeviceUniqueId = action.DeviceUniqueId,
                        DimmLevel = action.DimmLevel,
                        EventId = action.EventId,
                        OnOffState = action.OnOffState,
                        TemparatureLevel = action.TemparatureLevel
                    });
                }
                // When every action is null or unticked, this assigns an empty list. That differs
                // from the unset DeviceActions left by eventOnly or a null source list.
                eventModelInfo.DeviceActions = actionInfos;
            }
            return eventModelInfo;
        }

        /// <summary>
        /// Reverse of ToEventInfo for received event infos. It skips only null actions and does no
        /// IsSelected filtering. With eventOnly true, or a null source list, DeviceActions is left
        /// unset.
        /// </summary>
        private static EventModel ToEventModel(EventModelInfo eventInfo, bool eventOnly = false)
        {
            var model = new EventModel
            {
                Name = eventInfo.Name,
                Date = eventInfo.Date,
                DaySelection = eventInfo.DaySelection,
                Description = eventInfo.Description,
                IsRecurring = eventInfo.IsRecurring,
                Time = eventInfo.Time,
                UniqueId = eventInfo.UniqueId
            };
            if ( !eventOnly && eventInfo.DeviceActions != null )
            {
                var actions = new List<EventAction>();
                foreach ( var action in eventInfo.DeviceActions )
                {
                    if ( action is null )
                    {
                        continue;
                    }

                    actions.Add(new EventAction
                    {
                        DeviceId = action.DeviceId,
                        DevicePointId = action.DevicePointId,
                        DevicePointType = action.DevicePointType,
                        DevicePointUniquePin = action.DevicePointUniquePin,
                        DeviceUniqueId = action.DeviceUniqueId,
                        DimmLevel = action.DimmLevel,
                        EventId = action.EventId,
                        OnOffState = action.OnOffState,
                        TemparatureLevel = action.TemparatureLevel
                    });
                }
                model.DeviceActions = actions;
            }
            return model;
        }

        /// <summary>
        /// Requests gesture events for one device, named by the argument.
        /// </summary>
        public void SendGetGestureEventsRequest( string deviceUniqueId )
        {
            // The device is identified through the DeviceUniueId field rather than DestinationId,
            // and the message goes on the gesture event request topic.
            var message = new GestureEventMessage
            {
                MessageId = Guid.NewGuid().ToString(),
                MessageType = DeviceMessageType.GestureEvents_Get,
                ClientId = _clientId,
                DeviceUniueId = deviceUniqueId
            };
            PublishMessage(MqttTopics.ToMqttTopic(MqttTopicType.ClientToHub_GestureEventRequest, _hubId), message);
        }

        /// <summary>
        /// Sends one gesture event, wrapped in a single-item list, as GestureEvent_New.
        /// </summary>
        public void SendNewGestureEventData( GestureEventInfo eventModel )
        {
            var message = new GestureEventMessage
            {
                MessageId = Guid.NewGuid().ToString(),
                MessageType = DeviceMessageType.GestureEvent_New,
                ClientId = _clientId,
                GestureEvents = new List<GestureEventInfo>
                {
                    eventModel
                }
            };
            PublishMessage(MqttTopics.ToMqttTopic(MqttTopicType.ClientToHub_GestureEventRequest, _hubId), message);
        }

        /// <summary>
        /// Sends one gesture event, wrapped in a single-item list, as GestureEvent_Delete.
        /// </summary>
        public void SendDeleteGestureEvent( GestureEventInfo eventModel )
        {
            // Differs from the new and update messages only in its MessageType. All three send the
            // given info unchanged in a one-item list.
            var message = new GestureEventMessage
            {
                MessageId = Guid.NewGuid().ToString(),
                MessageType = DeviceMessageType.GestureEvent_Delete,
                ClientId = _clientId,
                GestureEvents = new List<GestureEventInfo>
                {
                    eventModel
                }
            };
            PublishMessage(MqttTopics.ToMqttTopic(MqttTopicType.ClientToHub_GestureEventRequest, _hubId), message);
        }

        /// <summary>
        /// Sends one gesture event, wrapped in a single-item list, as GestureEvents_Update.
        /// </summary>
        public void SendUpdateGestureEvent( GestureEventInfo eventModel )
        {
            var message = new GestureEventMessage
            {
                MessageId = Guid.NewGuid().ToString(),
                MessageType = DeviceMessageType.GestureEvents_Update,
                ClientId = _clientId,
                GestureEvents = new List<GestureEventInfo>
                {
                    eventModel
                }
            };
            // All gesture event operations, including get, new, delete and update, share the
            // ClientToHub_GestureEventRequest topic for this hub.
            PublishMessage(MqttTopics.ToMqttTopic(MqttTopicType.ClientToHub_GestureEventRequest, _hubId), message);
        }
    }
}
