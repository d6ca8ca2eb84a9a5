using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace TORDARIX.Infrastructure.Services
{
    /// <summary>
    /// Creates the page configured for a key and pushes it on the NavigationPage last given to
    /// Initialize; a parameter goes to the page's constructor.
    /// </summary>
    public class NavigationService : INavigationService
    {
        readonly Dictionary<AppPages, Type> _pages = new Dictionary<AppPages, Type>();
        NavigationPage _navigation;

        public void Configure(AppPages pageKey, Type pageType)
        {
            _pages[pageKey] = pageType;
        }

        public void Initialize(NavigationPage navigation)
        {
            _navigation = navigation;
        }

        public void NavigateTo(AppPages pageKey)
        {
            NavigateTo(pageKey, null);
        }

        public void NavigateTo(AppPages pageKey, object parameter)
        {
            var pageType = _pages[pageKey];
            var page = parameter == null
                ? (Page)Activator.CreateInstance(pageType)
                : (Page)Activator.CreateInstance(pageType, parameter);
            _navigation.PushAsync(page);
        }

        public void GoBack()
        {
            _navigation.PopAsync();
        }
    }
}
