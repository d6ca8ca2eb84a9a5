/*
 * Lists the bookings of one room and starts a new booking for that room. SelectedRoom must be set
 * before LoadBookings runs, because the service query is filtered by it. BookCommand passes the
 * same room on to the create-booking page. IsBusy is raised around the query.
 */
using System;
using TORDARIX.Infrastructure;
using TORDARIX.Infrastructure.Services;
using TORDARIX.Model;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace TORDARIX.ViewModel
{
	public class BookingsViewModel : BaseViewModel
	{
		private readonly INavigationService _navigationService;
		private readonly IFirebaseService _firebaseService;

		Room _SelectedRoom;

		public Room SelectedRoom
		{
			get{ return _SelectedRoom; }
			set{ Set(() => SelectedRoom, ref _SelectedRoom, value); }
		}

		ObservableCollection<Booking> _Bookings;

		public ObservableCollection<Booking> Bookings
		{
			get{ return _Bookings; }
			set{ Set(() => Bookings, ref _Bookings, value); }
		}

		Booking _SelectedBooking;

		public Booking SelectedBooking
		{
			get{ return _SelectedBooking; }
			set{ Set(() => SelectedBooking, ref _SelectedBooking, value); }
		}

		/// <summary>
		/// A new Command is built on each get, and it reads SelectedRoom when it runs rather than
		/// when it is created.
		/// </summary>
		public Command BookCommand
		{
			get
			{
				return new Command(() => 
					{
						_navigationService.NavigateTo(AppPages.CreateBookingPage, SelectedRoom);
					});
			}
		}

		public BookingsViewModel (INavigationService navigationService, IFirebaseService firebaseService)
		{
			_navigationService = navigationService;
			_firebaseService = firebaseService;
		}

		public async Task LoadBookings()
		{
			IsBusy = true;

			// The room is the only filter passed to the service, so a room that has not been set
			// yields whatever the service returns for it.
			var bookings = await _firebaseService.GetBookings(SelectedRoom);

			Bookings = new ObservableCollection<Booking>(bookings);

			IsBusy = false;
		}

	}
}
