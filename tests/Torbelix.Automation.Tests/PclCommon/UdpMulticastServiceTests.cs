/*
 * Runs two UdpMulticastService instances on the discovery group and port to check discovery
 * messaging end to end. The hub side records every message it hears and answers info requests with
 * a reply that carries the same MessageLoopId. RequestData on the phone side is expected to return
 * the matching reply, or null when none comes. The test also checks that waiting for a missing
 * reply leaves the app's main thread responsive. Both services must be started before sending and
 * stopped at the end.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Torbelix.Automation.Pcl.Common.Communication.Messages;
using Torbelix.Automation.Pcl.Common.Communication.UDP;
using Torbelix.Automation.Pcl.Common.Discovery;
using Xunit;

namespace Torbelix.Automation.Tests.PclCommon
{
    public class UdpMulticastServiceTests
    {
        [Fact]
        public async Task TwoMembersOfTheGroup_SendRequestAndRegister()
        {
            var hub = new UdpMulticastService(HubDiscoveryConstants.MulticastIp, HubDiscoveryConstants.MulticastPort);
            var phone = new UdpMulticastService(HubDiscoveryConstants.MulticastIp, HubDiscoveryConstants.MulticastPort);
            await hub.Start();
            await phone.Start();
            Assert.True(hub.HasStarted && phone.HasStarted);

            var heard = new BlockingCollection<DeviceMessageBase>();
            // Replies copy MessageLoopId because RequestData matches a reply to its request by
            // that id.
            hub.MessageReceived += async (s, m) =>
            {
                heard.Add(m);
                if (m.MessageType == DeviceMessageType.DeviceInfoRequested)
                {
                    await hub.SendMessage(new EspDeviceMessage { MessageType = DeviceMessageType.DeviceInfoReplied, MessageLoopId = m.MessageLoopId, HostName = "esp-1" });
                }
            };

            // A registration request reaches the hub as a ManagedDeviceMessage, with the given hub
            // id in ClientId.
            await phone.SendDeviceRegistrationRequest("hub-42");
            Assert.True(heard.TryTake(out var registration, 3000));
            Assert.IsType<ManagedDeviceMessage>(registration);
            Assert.Equal((DeviceMessageType.DeviceRegRequested, "hub-42"), (registration.MessageType, registration.ClientId));

            var reply = await phone.RequestData(new DeviceMessageBase { MessageType = DeviceMessageType.DeviceInfoRequested, MessageLoopId = "loop-1" });
            Assert.Equal("loop-1", reply.MessageLoopId);
            Assert.Equal(("esp-1", DeviceMessageType.DeviceInfoReplied), (Assert.IsType<EspDeviceMessage>(reply).HostName, reply.MessageType));

            // The hub does not answer a Ping, so RequestData gives null instead of a reply.
            Assert.Null(await phone.RequestData(new DeviceMessageBase { MessageType = DeviceMessageType.Ping, MessageLoopId = "loop-2" }));

            // Waiting for a reply that doesn't come leaves the app's main thread free.
            await Droid.AppHost.ResetAsync();
            // The request starts on the main thread and is not awaited yet. The spin-wait then
            // confirms that it was actually sent.
            var unanswered = Droid.AppHost.OnMain(() => phone.RequestData(new DeviceMessageBase { MessageType = DeviceMessageType.Ping, MessageLoopId = "loop-3" }));
            Assert.True(SpinWait.SpinUntil(() => heard.ToArray().Any(m => m.MessageLoopId == "loop-3"), 3000));
            await Task.Delay(100);
            var asked = DateTime.UtcNow;
            // A trivial main-thread call must finish within a second while the loop-3 request is
            // still waiting.
            await Droid.AppHost.OnMain(() => 0);
            Assert.True(DateTime.UtcNow - asked < TimeSpan.FromSeconds(1));
            Assert.Null(await unanswered);

            // After Stop, both IsAlive and HasStarted read false.
            hub.Stop();
            Assert.False(hub.IsAlive || hub.HasStarted);
            phone.Stop();
        }
    }
}
