/*
 * Swaps the base duplicate test for an exact, case-sensitive name match with no binding-context
 * check and no Id exclusion, so "Kitchen" and "kitchen" count as different rooms; blank text is
 * invalid.
 */
using Torbelix.Automation.Mobile.Client.Models;
using Xamarin.Forms;

namespace Torbelix.Automation.Mobile.Client.Views.Behaviours
{
	public class RoomNameExistsBehaviour : RoomNameBehaviour
	{
		protected override void HandleTextChanged(object sender, TextChangedEventArgs e)
		{
			if (string.IsNullOrWhiteSpace(e.NewTextValue))
			{
				SetIsValid(false, "Invalid room name!");
				return;
			}
			var roomName = e.NewTextValue;
			var room = Torbelix.Automation.Client.App.Database.GetRecord<RoomModel>((r) => r.Name == roomName);
			if (room != null)
			{
				SetIsValid(false, "Room already exists!");
			}
			else
			{
				SetIsValid(true, string.Empty);
			}
		}
	}
}
