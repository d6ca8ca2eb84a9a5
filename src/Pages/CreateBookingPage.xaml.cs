/*
 * Shows the booking-creation screen for one room, binding it to the locator's view model and then
 * passing that room in.
 */
using TORDARIX.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORDARIX.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateBookingPage : ContentPage
    {
        public CreateBookingPage(Model.Room room)
        {
            // Builds the XAML elements first, so the binding context set below applies to them.
            InitializeComponent();
            var vm = App.Locator.CreateBookingViewModel;
            this.BindingContext = vm;
            vm.InitializePage(room);
        }
    }
}
