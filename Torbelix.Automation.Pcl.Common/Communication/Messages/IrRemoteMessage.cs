/*
 * Carries IR remote data: a remote description, a code to execute, a code mapping and a flag for
 * mapping mode, under their C# property names in JSON.
 */
using Newtonsoft.Json;
using Torbelix.Automation.Pcl.Common.Models;

namespace Torbelix.Automation.Pcl.Common.Communication.Messages
{
    public class IrRemoteMessage : DeviceMessageBase
    {
        public IrRemoteMessage()
        {
            MessageClassName = MessageClassName.IrRemoteMessage;
        }
        
        public IrRemoteInfo RemoteInfo { get; set; }
        public IrRemoteCodeInfo CodeExec { get; set; }
        public IrRemoteCodeInfo CodeMappingInfo { get; set; }
        public bool IsMappingMode { get; set; }
    }
}
