/*
 * Hides closing the running application behind a single method.
 */
namespace Torbelix.Automation.Client
{
	public interface IAppService
	{
		void CloseApp();
	}
}
