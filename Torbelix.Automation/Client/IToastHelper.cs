/*
 * Shows a short text message to the user as a toast.
 */
namespace Torbelix.Automation.Client
{
	public interface IToastHelper
	{
		void ShowToast(string text);
	}
}
