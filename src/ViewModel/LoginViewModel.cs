/*
 * Signs a user in with email and password and records the current device against their stored
 * profile. The Email and Password setters ask the login command to re-evaluate whether it can run.
 * The login command checks both fields, authenticates through Firebase Auth and loads the user
 * record by the stored user id. It then updates or adds a device entry for the current push token,
 * saves the user and swaps the app's main page for the home page. Any failure inside the try lands
 * in one handler that sets ErrorMessage and ShowError for the view.
 */
using TORDARIX.Infrastructure.Services;
using TORDARIX.Model;
using TORDARIX.Pages;
using Firebase.Xamarin.Auth;
using GalaSoft.MvvmLight.Command;
using System;
using System.Linq;
using Xamarin.Forms;

namespace TORDARIX.ViewModel
{
    public class LoginViewModel : BaseViewModel
    {
        #region Fields
        readonly INavigationService _navigationService;
        readonly IFirebaseService _firebaseService;
        string _Email;
        string _Password;
        string _ErrorMessage;
        bool _ShowError;
        #endregion

        #region constructors
        public LoginViewModel ( INavigationService navigationService,
                                IFirebaseService firebaseService)
        {
            _navigationService = navigationService;
            _firebaseService = firebaseService;
        }
        #endregion

        #region Login
        public string Email
        {
            get { return _Email; }
            set
            {
                LoginCommand.RaiseCanExecuteChanged ();
                Set ( () => Email, ref _Email, value );
            }
        }

        public string Password
        {
            get { return _Password; }
            set
            {
                LoginCommand.RaiseCanExecuteChanged ();
                Set ( () => Password, ref _Password, value );
            }
        }

        public string ErrorMessage
        {
            get { return _ErrorMessage; }
            set
            {
                Set ( () => ErrorMessage, ref _ErrorMessage, value );
            }
        }

        public bool ShowError
        {
            get { return _ShowError; }
            set
            {
                Set ( () => ShowError, ref _ShowError, value );
            }
        }

        /// <summary>
        /// A new RelayCommand is built on each read and has no can-execute predicate, so the input
        /// checks run inside the action.
        /// </summary>
        public RelayCommand LoginCommand
        {
            get
            {
                return new RelayCommand ( async () =>
                 {
                     // Both fields must hold non-whitespace text; an email of "   " falls to the
                     // else branch and shows the enter-email-and-password message.
                     if ( ! String.IsNullOrWhiteSpace ( Email ) &&
                     ! String.IsNullOrWhiteSpace ( Password ) )
                     {
                         // Clears the error from a previous attempt before the network calls
                         // start.
                         ErrorMessage = string.Empty;
                         ShowError = false;
                         IsBusy = true;

                         var provider = new FirebaseAuthProvider ( new FirebaseConfig ( "YOUR_FIREBASE_WEB_API_KEY" ) );
                         try
                         {
                             //Returns FirebaseAuthLink
                             var authLink = await provider.SignInWithEmailAndPasswordAsync ( Email, Password );

                             // Runs before the profile lookup, which reads Helpers.Settings.UserId
                             // rather than the auth result.
                             authLink.AddToSettings ();

                             FirebaseUser user = await _firebaseService.GetUser ( Helpers.Settings.UserId );

                             // A device matches on the current token or the previous one. A
                             // refreshed token therefore updates the existing entry's token and OS
                             // instead of adding a second entry.
                             UserDevice userDevice = user.Devices.Where ( m => m.Token == Helpers.Settings.DeviceToken ||
                                        m.Token == Helpers.Settings.OldDeviceToken ).FirstOrDefault ();

                             // FirstOrDefault gives null when no token matches, which sends
                             // control to the branch that appends a new entry.
                             if ( userDevice.IsNotNull () )
                             {
                                 userDevice.OS = Helpers.Settings.OS;
                                 userDevice.Token = Helpers.Settings.DeviceToken;
                             }
                             else
                             {
                                 user.Devices.Add (
                                     new UserDevice ()
                                     {
                                         OS = Helpers.Settings.OS,
                                         Token = Helpers.Settings.DeviceToken
                                     } );
                             }

                             // Saves the whole user record, with the changed or added device,
                             // before navigating away.
                             await _firebaseService.UpdateUser ( user );
                             IsBusy = false;

                             // The navigation service is initialised with the new root before it
                             // becomes the main page, so later NavigateTo calls push onto this
                             // stack, which no longer holds the login page.
                             var rootpage = new NavigationPage ( new MainPage () );
                             _navigationService.Initialize ( rootpage );
                             Application.Current.MainPage = rootpage;
                         }
                         catch ( Exception ex )
                         {
                             // Matches on the text of the exception's type name, so any type whose
                             // name contains that fragment shows the credentials message and every
                             // other failure shows the retry message.
                             if ( ex.GetType ().ToString ().Contains ( "FirebaseIncorrectPasswordException" ) )
                             {
                                 ErrorMessage = "Password/Email is incorrect";
                                 ShowError = true;
                             }
                             else
                             {
                                 ErrorMessage = "Unable to login at this moment, please try again";
                                 ShowError = true;
                             }
                             IsBusy = false;
                         }
                     }
                     else
                     {
                         IsBusy = false;
                         ErrorMessage = "Please enter email and password";
                         ShowError = true;
                     }
                 });
            }
        }
        #endregion
    }
}
