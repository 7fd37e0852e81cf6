/*
 * Converts a pin command to and from a compact binary form; Serialize and Deserialize must write
 * and read the fields in the same order, and both public entry points return null on any
 * exception.
 */
using System.IO;
using System.Text;
using Torbelix.Automation.Pcl.Common.Models;

namespace Torbelix.Automation.Pcl.Common.AzureIot
{
	public class CommandMessage
	{
        public bool IsStateQueryMessage { get; set; }

        public int MessageId { get; set; }
		public string DeviceName { get; set; }
		public DevicePointType PointType { get; set; }
		public bool State { get; set; }

		public int DimmerSteps { get; set; }
		public int Pin {get;set;}

		public static byte[] ToBytes(CommandMessage message)
		{
			try
			{
				using (var stream = new MemoryStream())
				{
					Serialize(stream, message);
					return stream.ToArray();
				}
			}
			catch
			{
				return null;
			}

		}

		private static void Serialize(Stream stream, CommandMessage message)
		{
			// Leaving the stream open lets ToArray run after disposal has flushed the writer; a
			// null DeviceName makes Write throw, so ToBytes yields null.
			using (var writer = new BinaryWriter(stream,Encoding.UTF8,true))
			{
                // For DeviceName "Fan" this writes 22 bytes: each Int32 field takes 4, each bool
                // 1, and the name a 1-byte length plus 3 UTF-8 bytes.
                writer.Write(message.MessageId);
				writer.Write(message.DeviceName);
				writer.Write((int)message.PointType);
				writer.Write(message.State);

				writer.Write(message.DimmerSteps);
				writer.Write(message.Pin);
                writer.Write(message.IsStateQueryMessage);
			}
		}

		public static CommandMessage ToMessage(byte[] rawMessage)
		{
			try
			{
				using (var stream = new MemoryStream(rawMessage))
				{
					return Deserialize(stream);
				}
			}
			catch
			{
				return null;
			}

		}

		private static CommandMessage Deserialize(Stream data)
		{
			CommandMessage message = new CommandMessage();

			using (var reader = new BinaryReader(data, Encoding.UTF8, true))
			{
                message.MessageId = reader.ReadInt32();
				message.DeviceName = reader.ReadString();
				// The cast does not check the value; input that ends early throws
				// EndOfStreamException and ToMessage returns null.
				message.PointType = (DevicePointType)reader.ReadInt32();
				message.State = reader.ReadBoolean();
				message.DimmerSteps = reader.ReadInt32();
				message.Pin = reader.ReadInt32();
                message.IsStateQueryMessage = reader.ReadBoolean();
			}

			return message;
		}
	}
}
