/*
 * Page that binds to the rooms view model from App.Locator, starts loading rooms, then sizes items
 * to half the page on each layout pass.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORDARIX.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RoomsPage : ContentPage
    {
        private ViewModel.RoomsViewModel VM;

        public RoomsPage()
        {
            InitializeComponent();

            VM = App.Locator.RoomsViewModel;

            this.BindingContext = VM;

            VM.LoadRooms();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // A 400×800 allocation gives items 200 wide and 400 tall.
            VM.ItemHeight = height / 2;
            VM.ItemWidth = width / 2;
        }
    }
}
