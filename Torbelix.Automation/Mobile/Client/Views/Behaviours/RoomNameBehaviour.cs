/*
 * Validates a room-name Entry as the user types. While attached it listens to TextChanged and
 * publishes the result through the read-only IsValid and Error bindable properties. Blank text is
 * invalid; otherwise the database is searched for another room whose trimmed, upper-cased name
 * matches, and a match is reported as a duplicate. Nothing is checked unless the Entry's binding
 * context is a RoomModel.
 */
using Torbelix.Automation.Mobile.Client.Models;
using System;
using Xamarin.Forms;

namespace Torbelix.Automation.Mobile.Client.Views.Behaviours
{
	public class RoomNameBehaviour : Behavior<Entry>
	{
		#region Bindable Properties
		/// <summary>
		/// Only code holding this key can set IsValid, so bindings can read it but not write it.
		/// </summary>
		static readonly BindablePropertyKey IsValidPropertyKey =
			BindableProperty.CreateReadOnly("IsValid",
									typeof(bool),
									typeof(RoomNameBehaviour), false);

		public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

		protected static readonly BindablePropertyKey ErrorPropertyKey =
			BindableProperty.CreateReadOnly("Error",
									typeof(string),
									typeof(RoomNameBehaviour), string.Empty);

		public static readonly BindableProperty ErrorProperty = ErrorPropertyKey.BindableProperty;

		public bool IsValid
		{
			get { return (bool)GetValue(IsValidProperty); }
			private set { SetValue(IsValidPropertyKey, value); }
		}

		public string Error
		{
			get { return (string)GetValue(ErrorProperty); }
			set { SetValue(ErrorPropertyKey, value); }
		}

		#endregion
		protected override void OnAttachedTo(Entry bindable)
		{
			bindable.TextChanged += HandleTextChanged;
		}

		protected override void OnDetachingFrom(Entry bindable)
		{
			bindable.TextChanged -= HandleTextChanged;
		}

		protected virtual void HandleTextChanged(object sender, TextChangedEventArgs e)
		{
			var entry = sender as Entry;
			if (entry == null)
				return;
			var roomModel = entry.BindingContext as RoomModel;
			if (roomModel == null)
				return;
			var isValueEmpty = string.IsNullOrWhiteSpace(e.NewTextValue);
			IsValid = !isValueEmpty;
			if (isValueEmpty)
			{
				Error = "Invalid room name!";
				return;
			}
			else
			{
				Error = string.Empty;
			}
			// Skipping the room's own Id lets an edited room keep its name; for example " kitchen"
			// matches a stored "Kitchen" after Trim and ToUpper.
			var room = Torbelix.Automation.Client.App.Database.GetRecord<RoomModel>((r) => r.Name != null && r.Id != roomModel.Id && r.Name.Trim().ToUpper() == e.NewTextValue.Trim().ToUpper());
			if (room != null)
			{
				SetIsValid(false, "Room already exists!");
			}
			else
			{
				SetIsValid(true, string.Empty);
			}
		}

		protected void SetIsValid(bool isValid, string error)
		{
			IsValid = isValid;
			if (isValid)
			{
				Error = string.Empty;
			}
			else
			{
				Error = error;
			}
		}
	}
}
