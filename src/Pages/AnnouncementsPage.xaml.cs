/*
 * Builds the announcements screen from its XAML, binds it to the app locator's announcements view
 * model, then asks that view model to load announcements.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TORDARIX.ViewModel;

namespace TORDARIX.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AnnouncementsPage : ContentPage
    {
        public AnnouncementsPage()
        {
            // Creates the controls declared in the XAML, so they exist before the binding context
            // is set below.
            InitializeComponent();

            // -- ViewModel Setup -- //
            AnnouncementsViewModel vm = App.Locator.AnnouncementsViewModel;

            //  Set Binding context
            this.BindingContext = vm;

            // Load Announcements
            vm.LoadAnnouncements();
        }
    }
}
