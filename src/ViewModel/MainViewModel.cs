/*
 * Builds the home screen's tile list and keeps the signed-in user's device entry current. The
 * constructor starts a device-token sync against the Firebase user record. LoadMainPageItems fills
 * MainPageItems with four fixed tiles, each carrying a page key that ChoosePageCommand hands to
 * the navigation service when a tile is chosen. ItemWidth and ItemHeight are bindable sizes that
 * nothing in this class sets.
 */
using TORDARIX.Infrastructure.Services;
using TORDARIX.Model;
using TORDARIX.Pages;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TORDARIX.ViewModel
{
    public class MainViewModel : BaseViewModel
    {
        #region Fields
        readonly INavigationService _navigationService;
        readonly IFirebaseService _firebaseService;
        ObservableCollection<MainPageItem> _MainPageItems;
        double _ItemWidth;
        double _ItemHeight;
        #endregion

        #region constructors
        public MainViewModel ( INavigationService navigationService,
                                IFirebaseService firebaseService )
        {
            _navigationService = navigationService;
            _firebaseService = firebaseService;

            // The returned task is not awaited, so the constructor finishes before the user lookup
            // and save complete, and any exception stays on that task.
            UpdateDeviceToken();
        }
        #endregion

        #region Load Data
        public async Task LoadMainPageItems ()
        {
            // Runs the list building on a thread-pool thread, so the MainPageItems assignment and
            // its change notification happen on that thread.
            await Task.Run(()=>ContentInitialise());
        }

        void ContentInitialise()
        {
            List<MainPageItem> items = new List<MainPageItem>();

            // Tiles appear in insertion order: Bookings (which opens the rooms page),
            // Announcements, Policies, Support.
            items.Add(new MainPageItem
                      {
                          BackGroundColor = "#ff7b25",
                          Icon = "fa-group",
                          PageName = "Bookings",
                          TextColor = "#FFFFFF",
                          PageKey = AppPages.RoomsPage
                      }); 

            items.Add(new MainPageItem
                      {
                          BackGroundColor = "#622569",
                          Icon = "fa-bullhorn",
                          PageName = "Announcements",
                          TextColor = "#FFFFFF",
                          PageKey = AppPages.AnnouncementsPage
                      });

            items.Add(new MainPageItem
                      {
                          BackGroundColor = "#d64161",
                          Icon = "fa-list-ul",
                          PageName = "Policies",
                          TextColor = "#FFFFFF",
                          PageKey = AppPages.PoliciesPage
                      });

            items.Add(new MainPageItem
                      {
                          BackGroundColor = "#feb236",
                          Icon = "fa-tty",
                          PageName = "Support",
                          TextColor = "#FFFFFF",
                          PageKey = AppPages.SupportPage
                      });

            // Assigns one new collection through the setter, so the view gets a single
            // MainPageItems change.
            MainPageItems = new ObservableCollection < MainPageItem > ( items );
        }

        /// <summary>
        /// Checks whether OS and Token is null
        /// or user not loaded in firebase then load
        /// with current info
        /// </summary>
        public async Task UpdateDeviceToken()
        {
            // Loads by the stored user id; the record is written back at the end even when no
            // device change was made.
            FirebaseUser user = await _firebaseService.GetUser(Helpers.Settings.UserId);

            //Update OS and token
            if (user.Devices.IsNotNull())
            {
                // Matches on the current or previous token: with a stored entry token "A",
                // OldDeviceToken "A" and DeviceToken "B", the entry is rewritten to "B" instead of
                // a second entry being added.
                var userdevice = user.Devices
                                     .Where(m => m.Token == Helpers.Settings.DeviceToken ||
                                            m.Token == Helpers.Settings.OldDeviceToken).FirstOrDefault();

                if (userdevice.IsNotNull())
                {
                    userdevice.OS = Helpers.Settings.OS;
                    userdevice.Token = Helpers.Settings.DeviceToken;
                }
                else if (Helpers.Settings.OS.IsNotNull() && Helpers.Settings.DeviceToken.IsNotNull())
                {
                    // Reached only when no entry matched and both OS and DeviceToken are set;
                    // otherwise the device list is left unchanged.
                    user.Devices.Add(new UserDevice() { OS = Helpers.Settings.OS, Token = Helpers.Settings.DeviceToken });
                }
            }

            // Runs even when Devices was null, saving the record as it was loaded in that case.
            await _firebaseService.UpdateUser(user);
        }
        #endregion

        #region Properties
        public ObservableCollection<MainPageItem> MainPageItems
        {
            get { return _MainPageItems; }
            set { Set(() => MainPageItems, ref _MainPageItems, value); }
        }

        public double ItemWidth
        {
            get { return _ItemWidth; }
            set { Set(() => ItemWidth, ref _ItemWidth, value); }
        }

        public double ItemHeight
        {
            get { return _ItemHeight; }
            set { Set(() => ItemHeight, ref _ItemHeight, value); }
        }

        public Command<MainPageItem> ChoosePageCommand {
            get { return new Command<MainPageItem>( (selectedPage)=> {
                    // Navigates by the tile's PageKey; PageName and the colours play no part in
                    // the choice.
                    _navigationService.NavigateTo(selectedPage.PageKey);
            });
            }
        }
        #endregion
    }
}
