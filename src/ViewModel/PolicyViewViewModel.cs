/*
 * Holds one policy and wraps its Content in an HTML page for a web view; CompanyPolicy must be set
 * before LoadPolicy runs.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TORDARIX.ViewModel
{
    public class PolicyViewViewModel : BaseViewModel
    {
        HtmlWebViewSource _HtmlSource;
        public HtmlWebViewSource HtmlSource
        {
            get { return _HtmlSource; }
            set { Set(() => HtmlSource, ref _HtmlSource, value); }
        }

        Model.Policy _CompanyPolicy;
        public Model.Policy CompanyPolicy
        {
            get { return _CompanyPolicy; }
            set { Set(() => CompanyPolicy, ref _CompanyPolicy, value); }
        }

        public async Task LoadPolicy()
        {
            HtmlSource = new HtmlWebViewSource();
            // Content is placed between the body tags unchanged, so any markup it holds renders as
            // HTML.
            HtmlSource.Html = string.Format(@"<html><body>{0}</body></html>", CompanyPolicy.Content);
        }
    }
}
