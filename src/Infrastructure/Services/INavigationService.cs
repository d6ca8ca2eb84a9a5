/*
 * Navigation by AppPages key. As NavigationService shows, Configure and Initialize must come
 * before NavigateTo or GoBack.
 */
using System;
using Xamarin.Forms;

namespace TORDARIX.Infrastructure.Services
{
    public interface INavigationService
    {
        void Configure(AppPages pageKey, Type pageType);
        void Initialize(NavigationPage navigation);
        void NavigateTo(AppPages pageKey);
        void NavigateTo(AppPages pageKey, object parameter);
        void GoBack();
    }
}
