/*
 * Issue list page bound to the locator's IssuesViewModel, which loads issues on construction; taps
 * go to its select command.
 */
using TORDARIX.Model;
using TORDARIX.ViewModel;
using MWX.XamForms.HtmlLabel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORDARIX.Pages {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SupportPage : ContentPage
    {
        IssuesViewModel VM;

        public SupportPage()
        {
            InitializeComponent();
            VM = App.Locator.IssuesViewModel;
            BindingContext = VM;

            VM.LoadIssues();
        }

        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e) {
            // Passes lvIssues.SelectedItem to the command rather than the tapped e.Item.
            VM.IssueSelectCommand.Execute(lvIssues.SelectedItem);
        }

        
    }
}
