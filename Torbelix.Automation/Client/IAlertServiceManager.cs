/*
 * Contract for starting, stopping and querying whether an alert service runs.
 */
namespace Torbelix.Automation.Client
{
	public interface IAlertServiceManager
	{
		void StartAlertService();
		void StopAlertService();
		bool IsAlertServiceRunning();
	}
}
