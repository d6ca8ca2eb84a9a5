/*
 * Shows one room's bookings: the constructor binds the page to the locator's view model, clears
 * any existing bookings and sets the room, then every appearance reloads the bookings.
 */
using System;
using TORDARIX.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORDARIX.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BookingsPage : ContentPage
	{
		private BookingsViewModel VM;

		public BookingsPage (Model.Room selectedRoom)
		{
			InitializeComponent ();

			VM = App.Locator.BookingsViewModel;
			BindingContext = VM;

			// Clears only when a list already exists.
			if (VM.Bookings.IsNotNull()){
				VM.Bookings.Clear();
			}


			VM.SelectedRoom = selectedRoom;
			Title = selectedRoom.Name + "'s bookings";
		}

		protected async override void OnAppearing(){
			base.OnAppearing();

			// Runs on each appearance, not just the first.
			await VM.LoadBookings();

		}
	}
}
