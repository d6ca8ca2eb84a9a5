/*
 * Binds the XAML page to the locator's policies view model, loads policies when the page is built,
 * and sends list taps to its select command.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TORDARIX.ViewModel;


namespace TORDARIX.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PoliciesPage : ContentPage
	{
		private PoliciesViewModel VM;	

		public PoliciesPage()
		{
			InitializeComponent();

			VM = App.Locator.PoliciesViewModel;
			BindingContext = VM;
			VM.LoadPolicies();
		}
		private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			// Passes the list's SelectedItem rather than the tapped item from the event args.
			VM.PolicySelectCommand.Execute(lvPolicies.SelectedItem);
		}

	}
}
