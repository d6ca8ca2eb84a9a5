/*
 * Holds the form state for a new room booking and submits it. InitializePage sets defaults:
 * today's date, the given room and a half-hour slot aligned to the clock. AddBookingCommand sends
 * every field to the service, goes back on success and shows an alert otherwise.
 */
using System;
using TORDARIX.Infrastructure;
using Xamarin.Forms;
using TORDARIX.Model;
using System.Threading.Tasks;
using TORDARIX.Infrastructure.Services;

namespace TORDARIX.ViewModel
{
	public class CreateBookingViewModel : BaseViewModel
	{
		private readonly INavigationService _navigationService;
		private readonly IFirebaseService _firebaseService;

		DateTime _BookingDate;

		public DateTime BookingDate
		{
			get{ return _BookingDate; }
			set{ Set(() => BookingDate, ref _BookingDate, value); }
		}

		string _MeetingFor;

		public string MeetingFor
		{
			get{ return _MeetingFor; }
			set{ Set(() => MeetingFor, ref _MeetingFor, value); }
		}

		bool _IsAllDay;

		public bool IsAllDay
		{
			get { return _IsAllDay; }
			set { Set(() => IsAllDay, ref _IsAllDay, value); }
		}

		TimeSpan _StartTime;

		public TimeSpan StartTime
		{
			get { return _StartTime; }
			set { Set(() => StartTime, ref _StartTime, value); }
		}

		TimeSpan _EndTime;

		public TimeSpan EndTime
		{
			get{ return _EndTime; }
			set{ Set(() => EndTime, ref _EndTime, value); }
		}

		Room _SelectedRoom;

		public Room SelectedRoom
		{
			get{ return _SelectedRoom; }
			set{ Set(() => SelectedRoom, ref _SelectedRoom, value); }
		}

		public Command AddBookingCommand
		{
			get
			{
				// IsBusy covers only the awaited service call and is cleared before either
				// navigating or alerting.
				return new Command (async () => 
					{
						IsBusy = true;

						var booked = await _firebaseService.AddBooking(BookingDate, MeetingFor, IsAllDay, StartTime, EndTime, SelectedRoom);
                        
						IsBusy = false;

						// On failure the page stays open with the entered values, so the user can
						// retry.
						if(booked)
							_navigationService.GoBack();
						else
							await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Error", "Unable book room, please try again", "Ok");
					});
			}
		}

		public CreateBookingViewModel (INavigationService navigationService, IFirebaseService firebaseService) 
		{
			_navigationService = navigationService;
			_firebaseService = firebaseService;
		}

		public async Task InitializePage(Room r)
		{
			IsBusy = true;

			//Date selection
			StartTime = new TimeSpan(DateTime.Now.Hour, 0, 0);
			// The default slot is the first half of the current hour, e.g. at 14:10 it runs from
			// 14:00 to 14:30.
			EndTime = new TimeSpan(DateTime.Now.Hour, 30, 0);

			// Past half past, the slot moves to the second half, e.g. 14:45 gives 14:30 to 15:00,
			// while exactly 14:30 keeps the first slot.
			if(DateTime.Now.Minute > 30)
			{
				StartTime = new TimeSpan(DateTime.Now.Hour, 30, 0);
				// During the 23:00 hour this wraps to 00:00, as a time picker holds less than a day.
				EndTime = new TimeSpan((DateTime.Now.Hour + 1) % 24, 0, 0);
			}

			BookingDate = DateTime.Today;

			SelectedRoom = r;

			IsBusy = false;
		}
	}
}
