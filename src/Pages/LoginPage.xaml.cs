/*
 * Builds the login page from its XAML, then binds it to the LoginViewModel that App.Locator
 * serves.
 */
using TORDARIX.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORDARIX.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();

            LoginViewModel vm = App.Locator.LoginViewModel;
            this.BindingContext = vm;
        }
    }
}
