/*
 * Holds plain data models for devices, device points, scheduled and gesture-triggered actions, and
 * IR remotes. It also holds a hand-written binary format for sending pin states.
 * DevicePointStatesMessage writes the device name and a count, then one length-prefixed
 * ControlState blob per state; reading walks the same layout in the same order. The public
 * conversion methods catch every exception and return null, so a bad input gives null, not an
 * exception. Two setters derive data: DeviceInfo.DeviceType fills DeviceTypeDescription, and
 * IrRemoteCodeInfo.KeyCodeStr fills KeyCode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
namespace Torbelix.Automation.Pcl.Common.Models
{
    
    public class DeviceInfo
    {
        private DeviceType _deviceType;

        public DeviceType DeviceType
        {
            get { return _deviceType; }
            // Each assignment sets DeviceTypeDescription from the enum's
            // TorbelixDescriptionAttribute DisplayName, or from the enum name when the value has
            // no attribute. DeviceTypeDescription also has a public setter, so a later direct
            // assignment replaces this derived text.
            set
            {
                _deviceType = value;
                this.DeviceTypeDescription = _deviceType.GetTorbelixDeviceName();
            }
        }

        public string DeviceTypeDescription { get; set; }

        public string  HostName { get; set; }

        public string LocalIp { get; set; }

        public string  UniqueId { get; set; }

        public IEnumerable<DevicePointInfo> PointInfos { get; set; }

        public bool IsSelected { get; set; }

        public string GatewayId { get; set; }

        public bool IsInApMode { get; set; }

        public string SerialNumber { get; set; }
    }

    public class DevicePointInfo {
        public int Id { get; set; }

        public DevicePointType PointType { get; set; }

        public int  Pin { get; set; }

        public bool IsActive { get; set; }

        public string DeviceName { get; set; }

        public bool State { get; set; }

        public int DimmerSteps { get; set; }
    }


    public class DevicePointStatesMessage
    {
        public string DeviceName { get; set; }

        public IEnumerable<ControlState> States { get; set; }

        /// <summary>
        /// Returns null when Serialize throws. This happens, for example, when DeviceName is null
        /// (BinaryWriter.Write(string) rejects null) or when States is null (Select rejects a null
        /// source).
        /// </summary>
        public static byte[] ToBytes(DevicePointStatesMessage message)
        {
            try
            {
                using (var memoryStream = new MemoryStream())
                {
                    Serialize(memoryStream, message);
                    return memoryStream.ToArray();
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Writes the layout in this order: DeviceName as a BinaryWriter length-prefixed UTF-8
        /// string, an Int32 count, then for each state an Int32 byte length followed by that many
        /// bytes. Every ControlState encodes to 17 bytes, so two states add 4 + 2 × (4 + 17) = 46
        /// bytes after the name.
        /// </summary>
        private static void Serialize(Stream stream, DevicePointStatesMessage message)
        {
            // leaveOpen is true so that disposing the writer does not close the stream, which
            // stays owned by the caller's using block.
            using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8, true))
            {
                writer.Write(message.DeviceName);
                // The states are encoded before the count is written, and a state that fails to
                // encode is left out, so the count matches the entries in the stream.
                var encodedStates = message.States.Select(ControlState.ToBytes).Where(b => b != null).ToList();
                writer.Write(encodedStates.Count);
               foreach (var stateBytes in encodedStates)
                {
                    writer.Write(stateBytes.Length);
                    writer.Write(stateBytes);
                }
                writer.Flush();
            }
        }

        /// <summary>
        /// Returns null when reading fails. This covers a null array (the MemoryStream constructor
        /// throws) and data that ends before the name, the count or a length prefix (BinaryReader
        /// throws EndOfStreamException).
        /// </summary>
        public static DevicePointStatesMessage ToDevicePointStatesMessage(byte[] rawMessage)
        {
            try
            {
                using (var memoryStream = new MemoryStream(rawMessage))
                {
                    return Deserialize(memoryStream);
                }
            }
            catch
            {
                return null;
            }
        }

        private static DevicePointStatesMessage Deserialize(Stream data)
        {
            DevicePointStatesMessage devicePointStatesMsg = new DevicePointStatesMessage();
            List<ControlState> tempStates = new List<ControlState>();
            using (BinaryReader reader = new BinaryReader(data, Encoding.UTF8, true))
            {
                devicePointStatesMsg.DeviceName = reader.ReadString();
                var stateCount = reader.ReadInt32();

                // A count of zero or below is not an error; it yields an empty States list, not
                // null.
                if (stateCount > 0)
                {
                    for (int index = 0; index < stateCount; index++)
                    {
                        // A negative length makes ReadBytes throw ArgumentOutOfRangeException, and
                        // then the whole message comes back as null.
                        var stateLength = reader.ReadInt32();
                        // Each state is parsed from its own slice of exactly the declared length,
                        // so one bad state cannot shift where the next one starts. If the data
                        // runs out, ReadBytes returns fewer bytes and ToControlState gives null
                        // for them. A state that fails to parse is dropped, so States can hold
                        // fewer entries than the count.
                        var state = ControlState.ToControlState(reader.ReadBytes(stateLength));
                        if (state != null)
                        {
                            tempStates.Add(state);
                        }
                    }
                }
                devicePointStatesMsg.States = tempStates;
            }
            return devicePointStatesMsg;
        }
    }

    /// <summary>
    /// Encodes to a fixed 17 bytes in the order BinaryWriter writes them: Int32 pin (4), bool
    /// IsHigh (1), ControlType as Int32 (4), and double RegulatorValue (8).
    /// </summary>
    public class ControlState
    {
        public int Pin { get; set; }

        public bool IsHigh { get; set; }

        public DevicePointType ControlType { get; set; }

        public double RegulatorValue { get; set; }

        public static byte[] ToBytes(ControlState state)
        {
            try
            {
                using (var memoryStream = new MemoryStream())
                {
                    Serialize(memoryStream, state);
                    return memoryStream.ToArray();
                }
            }
            catch
            {
                return null;
            }
        }

        private static void Serialize(Stream stream, ControlState state)
        {
            using (BinaryWriter writer = new BinaryWriter(stream,Encoding.UTF8,true))
            {
                writer.Write(state.Pin);
                writer.Write(state.IsHigh);
                // The enum goes out as its underlying int, and Deserialize casts it back without a
                // check. An unknown number therefore survives as an undefined DevicePointType
                // value instead of causing a failure.
                writer.Write((int)state.ControlType);
                writer.Write(state.RegulatorValue);
                writer.Flush();
            }
        }

        /// <summary>
        /// Bytes past the 17 that are read are ignored. Fewer than 17 bytes cause
        /// EndOfStreamException, which becomes a null result.
        /// </summary>
        public static ControlState ToControlState(byte[] rawMessage)
        {
            try
            {
                using (var memoryStream = new MemoryStream(rawMessage))
                {
                    return Deserialize(memoryStream);
                }
            }
            catch
            {
                return null;
            }
        }

        private static ControlState Deserialize(Stream data)
        {
            ControlState state = new ControlState();
            using (BinaryReader reader = new BinaryReader(data, Encoding.UTF8,true))
            {
                state.Pin = reader.ReadInt32();
                state.IsHigh = reader.ReadBoolean();
                state.ControlType = (DevicePointType)reader.ReadInt32();
                state.RegulatorValue = reader.ReadDouble();
            }
            return state;
        }
    }

    public class EventModelInfo
    {
        private string _name;
        private string _description;
        private bool _isRecurring;
        private TimeSpan _time;
        private DateTime _date;
        private DaySelection _daySelection;
       
        public int Id { get; set; }

        public string UniqueId { get; set; }

        public string Name { get { return _name; } set { _name = value; } }

        public string Description { get { return _description; } set { _description = value; } }

        public bool IsRecurring { get { return _isRecurring; } set { _isRecurring = value; } }

        public TimeSpan Time { get { return _time; } set { _time = value; } }

        public DateTime Date { get { return _date; } set { _date = value; } }

        public DaySelection DaySelection { get { return _daySelection; } set { _daySelection = value; } }

        public int HubModelId { get; set; }

        public IEnumerable<EventActionInfo> DeviceActions { get; set; }
    }

    public class EventActionInfo
    {
        public int Id { get; set; }

        public int EventId { get; set; }
        
        public int DeviceId { get; set; }

        public string DeviceUniqueId { get; set; }

        public int DevicePointId { get; set; }

        public DevicePointType DevicePointType { get; set; }

        public int DevicePointUniquePin { get; set; }

        public bool OnOffState { get; set; }

        public int DimmLevel { get; set; }
        
        public int  TemparatureLevel { get; set; }
    }

    public class GestureEventInfo
    {
        public int Id { get; set; }

        public string UniqueId { get; set; }
        
        public int GestureDeviceId { get; set; }

        public string GestureDeviceUniqueId { get; set; }

        public IEnumerable<GestureActionInfo> GestureActions { get; set; }
    }

    public class GestureActionInfo
    {
        public int Id { get; set; }

        public int EventId { get; set; }

        public int DeviceId { get; set; }

        public string DeviceUniqueId { get; set; }

        public int DevicePointId { get; set; }

        public DevicePointType DevicePointType { get; set; }

        public int DevicePointUniquePin { get; set; }

        public bool OnOffState { get; set; }

        public int DimmLevel { get; set; }

        public int TemparatureLevel { get; set; }

        public GestureType GestureType { get; set; }

        /// <summary>
        /// Picks the text by point type. On_Off gives "ON" or "OFF" from OnOffState. Dimmer and
        /// Wl_Dimmer give DimmLevel followed by "%", so a level of 75 shows as "75%". Every other
        /// type gives an empty string.
        /// </summary>
        public string DisplayActionData
        {
            get {
               
                if (DevicePointType == DevicePointType.On_Off) {
                    return OnOffState == true ? "ON" : "OFF";
                }

                if (DevicePointType == DevicePointType.Dimmer
                    || DevicePointType == DevicePointType.Wl_Dimmer
                    )
                {
                    return DimmLevel.ToString() + "%";
                }
                return String.Empty;
                }}

        public string PointName { get; set; }

        public string DeviceName { get; set; }
    }

    public class IrRemoteInfo
    {
        public Int32 RemoteIdHub { get; set; }
        public String RemoteName { get; set; }
        public String Description { get; set; }
        public RemoteType RemoteType { get; set; }
        public IEnumerable<IrRemoteCodeInfo> Codes { get; set; }
    }

    public class IrRemoteCodeInfo
    {
        private string _keyCodeStr;

        public Int32 CodeIdHub { get; set; }
        public Int32 RemoteIdHub { get; set; }
        public String KeyName { get; set; }
        public UInt32[] KeyCode { get; set; }

        /// <summary>
        /// Each assignment also rebuilds KeyCode from the new text through FillKeyCode. CodeLength
        /// is not touched.
        /// </summary>
        public String KeyCodeStr { get { return _keyCodeStr; } set { _keyCodeStr = value; FillKeyCode(_keyCodeStr); } }
        public Int32 CodeLength { get; set; }

        /// <summary>
        /// Splits on commas and keeps only the tokens that uint.TryParse accepts; leading and
        /// trailing spaces are allowed. For example, "500, 250,x,-1" gives [500, 250], because "x"
        /// and "-1" are skipped silently. A null or whitespace-only string leaves the earlier
        /// KeyCode as it was instead of clearing it.
        /// </summary>
        void FillKeyCode(string keyCodeStr)
        {
            var keyCodeList = new List<uint>();
            if (!string.IsNullOrWhiteSpace(keyCodeStr))
            {
                foreach (var key in keyCodeStr.Split(','))
                {
                    if (uint.TryParse(key, out var k))
                    {
                        keyCodeList.Add(k);
                    }
                }

                this.KeyCode = keyCodeList.ToArray();
            }
        }
    }  
}
