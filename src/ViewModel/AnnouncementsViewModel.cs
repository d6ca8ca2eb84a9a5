/*
 * Fetches announcements from the injected service and exposes them as a bindable collection,
 * raising IsBusy around the fetch. The constructor only stores the services, so the page must call
 * LoadAnnouncements to fill the list.
 */
using System;
using System.Threading.Tasks;
using TORDARIX.Infrastructure;
using TORDARIX.Infrastructure.Services;
using TORDARIX.Model;
using System.Collections.ObjectModel;

namespace TORDARIX.ViewModel
{
	public class AnnouncementsViewModel : BaseViewModel
	{
		private readonly INavigationService _navigationService;
		private readonly IFirebaseService _firebaseService;

		ObservableCollection<Announcement> _Announcements;

		public ObservableCollection<Announcement> Announcements
		{
			get{ return _Announcements; }
			set{ Set(() => Announcements, ref _Announcements, value); }
		}

		public AnnouncementsViewModel (INavigationService navigationService, IFirebaseService firebaseService)
		{
			_navigationService = navigationService;
			_firebaseService = firebaseService;
		}

		public async Task LoadAnnouncements()
		{
			IsBusy = true;

			var result = await _firebaseService.GetAnnouncements();

			var anns = new ObservableCollection<Announcement>(result);

			// Assigning a new collection replaces the reference, so bound views get a single
			// property change rather than one per item.
			Announcements = anns;

			IsBusy = false;
		}
	}

}
