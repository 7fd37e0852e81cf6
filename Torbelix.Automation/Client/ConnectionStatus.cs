/*
 * Connection states the client can report: not yet known, or connected.
 */
namespace Torbelix.Automation.Client
{
	public enum ConnectionStatus
	{
		Unknown,
		Connected
	}
}
