/*
 * Fetches rooms from the Firebase service into a bindable collection, holds item size and
 * selected-room values for the view, and sends a chosen room to the bookings page. LoadRooms sets
 * IsBusy while it awaits the fetch and swaps in the new collection with one assignment, so the
 * view gets a single change notification.
 */
using TORDARIX.Infrastructure.Services;
using TORDARIX.ViewModel;
using GalaSoft.MvvmLight.Ioc;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TORDARIX.ViewModel
{
    public class RoomsViewModel : BaseViewModel
    {
        readonly INavigationService _navigationService;
        readonly IFirebaseService _firebaseService;

        public RoomsViewModel(INavigationService navigationService, IFirebaseService firebaseService)
        {
            _navigationService = navigationService;
            _firebaseService = firebaseService;
        }

        ObservableCollection<Model.Room> _Rooms;
        public ObservableCollection<Model.Room> Rooms
        {
            get { return _Rooms; }
            set { Set(() => Rooms, ref _Rooms, value); }
        }

        /// <summary>
        /// ItemWidth and ItemHeight are only stored and announced here; nothing in this class
        /// computes them.
        /// </summary>
        double _ItemWidth;
        public double ItemWidth
        {
            get { return _ItemWidth; }
            set { Set(() => ItemWidth, ref _ItemWidth, value); }
        }
        double _ItemHeight;
        public double ItemHeight
        {
            get { return _ItemHeight; }
            set { Set(() => ItemHeight, ref _ItemHeight, value); }
        }

        Model.Room _SelectedRoom;
        public Model.Room SelectedRoom
        {
            get { return _SelectedRoom; }
            set { Set(() => SelectedRoom, ref _SelectedRoom, value); }
        }

        public Xamarin.Forms.Command ChooseRoomCommand
        {
            get
            {
                // A new Command is built on every get, and whatever parameter the view binds is
                // passed on as the page argument.
                return new Xamarin.Forms.Command((room) =>
                {
                    _navigationService.NavigateTo(AppPages.BookingsPage, room);
                });
            }
        }

        public async Task LoadRooms()
        {
            IsBusy = true;

            // A failing fetch leaves IsBusy at true, since the reset below runs only after the
            // await completes normally.
            var result = await _firebaseService.GetRooms();
            var rooms = new ObservableCollection<Model.Room>(result);
            this.Rooms = rooms;

            this.IsBusy = false;
        }
    }
}
