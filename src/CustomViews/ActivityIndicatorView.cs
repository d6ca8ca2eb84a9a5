using Xamarin.Forms;

namespace TORDARIX.CustomViews
{
    /// <summary>
    /// Laid over a list page's content: a running indicator while the page's view model IsBusy,
    /// read through the BindingContext it inherits; hidden otherwise.
    /// </summary>
    public class ActivityIndicatorView : ContentView
    {
        public ActivityIndicatorView()
        {
            var indicator = new ActivityIndicator
            {
                Color = Color.FromHex("#E64A19"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            indicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsBusy");
            this.SetBinding(IsVisibleProperty, "IsBusy");
            Content = indicator;
        }
    }
}
