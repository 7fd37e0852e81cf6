/*
 * Defines two list-carrying messages, one for events and one for gesture events, each stamping its
 * own MessageClassName.
 */
using Newtonsoft.Json;
using Torbelix.Automation.Pcl.Common.Models;
using System.Collections.Generic;

namespace Torbelix.Automation.Pcl.Common.Communication.Messages
{
    public class EventMessage : DeviceMessageBase
    {
        public EventMessage()
        {
            MessageClassName = MessageClassName.EventMessage;
        }

        public IEnumerable<EventModelInfo> Events { get; set; }
    }

    public class GestureEventMessage : DeviceMessageBase
    {
        public GestureEventMessage()
        {
            MessageClassName = MessageClassName.GestureEventMessage;
        }

        /// <summary>
        /// No JsonProperty here, so both properties use their C# names as JSON keys.
        /// </summary>
        public IEnumerable<GestureEventInfo> GestureEvents { get; set; }
        public string DeviceUniueId { get; set; }
    }

}
