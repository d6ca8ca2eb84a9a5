/*
 * Shows one company policy by binding the page to a view model from the app's locator, handing it
 * the given policy, then asking it to load.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TORDARIX.ViewModel;
using TORDARIX.Model;
using TORDARIX.Helpers;

using MWX.XamForms.HtmlLabel;

namespace TORDARIX.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PolicyViewPage : ContentPage
	{
        public PolicyViewPage (Policy CompanyPolicy)
		{
			InitializeComponent ();

            var viewModel = App.Locator.PolicyViewViewModel;
            this.BindingContext = viewModel;
            // The policy is assigned before LoadPolicy is called.
            viewModel.CompanyPolicy = CompanyPolicy;
            viewModel.LoadPolicy();
        }
    }
}
