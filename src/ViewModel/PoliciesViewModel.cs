/*
 * Loads the policy list from the Firebase service into a bindable collection and opens the policy
 * page when one is picked. LoadPolicies raises IsBusy around the fetch, and PolicySelectCommand
 * hands the tapped item on as the navigation parameter.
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
    public class PoliciesViewModel : BaseViewModel
    {
        readonly INavigationService _navigationService;
        readonly IFirebaseService _firebaseService;

        public PoliciesViewModel(INavigationService navigationService, IFirebaseService firebaseService)
        {
            _navigationService = navigationService;
            _firebaseService = firebaseService;
        }

        ObservableCollection<Model.Policy> _Policies;
        public ObservableCollection<Model.Policy> Policies
        {
            get { return _Policies; }
            set { Set(() => Policies, ref _Policies, value); }
        }

        public Command PolicySelectCommand
        {
            get
            {
                // Each read of the property builds a new Command, and its parameter is passed
                // unchanged to the navigation service.
                return new Command((policy) =>
                {
                    _navigationService.NavigateTo(AppPages.PolicyViewPage, policy);
                });
            }
        }

        public async Task LoadPolicies()
        {
            IsBusy = true;

            var result = await _firebaseService.GetPolicies();
            // The whole collection is replaced, so bound views update through the setter's change
            // notification.
            var policies = new ObservableCollection<Model.Policy>(result);
            this.Policies = policies;

            this.IsBusy = false;
        }
    }
}
