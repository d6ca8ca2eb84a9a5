/*
 * Holds the issue list for a page and sends a notification for an issue the user picks. LoadIssues
 * fetches issues from the Firebase service and replaces the whole Issues collection.
 * IssueSelectCommand sends a notification tied to the chosen issue's id and the stored user id,
 * then shows the returned value in an alert. IsBusy brackets each remote call.
 */
using TORDARIX.Infrastructure.Services;
using TORDARIX.Model;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TORDARIX.ViewModel
{
    public class IssuesViewModel : BaseViewModel
    {
        #region Fields
        readonly INavigationService _navigationService;
        readonly IFirebaseService _firebaseService;
        ObservableCollection < Issue > _Issues;
        #endregion

        #region constructors
        public IssuesViewModel ( INavigationService navigationService, IFirebaseService firebaseService )
        {
            _navigationService = navigationService;
            _firebaseService = firebaseService;
        }
        #endregion

        #region Issues
        public ObservableCollection < Issue > Issues
        {
            get { return _Issues; }
            set { Set ( () => Issues, ref _Issues, value ); }
        }

        public Command < Issue > IssueSelectCommand
        {
            get
            {
                return new Command < Issue > ( async ( Issue issue ) =>
                {
                    IsBusy = true;
                    var resultId = await _firebaseService.SendNotification ( issue.IssueId, Helpers.Settings.UserId );
                    IsBusy = false;

                    await Application.Current.MainPage.DisplayAlert (
                        "Success!",
                        resultId,
                        "Ok" );
                } );
            }
        }

        public async Task LoadIssues ()
        {
            IsBusy = true;
            var issues = await _firebaseService.GetIssues ();
            // Wraps the fetched issues in a new collection and assigns it through the setter, so
            // bindings see one Issues change notification rather than per-item inserts.
            Issues = new ObservableCollection < Issue > ( issues );
            IsBusy = false;
        }
        #endregion
    }
}
