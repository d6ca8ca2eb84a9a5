/*
 * Binds the page to the locator's shared main view model, has it load items, and on each size
 * allocation sets item size to half the page's size.
 */
using TORDARIX.ViewModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORDARIX.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MainPage : ContentPage
	{
        MainViewModel VM;

		public MainPage( )
		{
            InitializeComponent( );

            this.VM = App.Locator.MainViewModel;
            this.BindingContext = this.VM;
            VM.LoadMainPageItems();
		}

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // A 400 by 800 allocation gives items 200 wide and 400 tall.
            this.VM.ItemHeight = height / 2;
            this.VM.ItemWidth = width / 2;
        }
	}
}
