/*
 * Registers each view model with the default SimpleIoc container and exposes one property per view
 * model so pages can bind to them. The constructor must run before any property is read, because
 * it installs the locator provider and the registrations that the getters resolve through.
 * Constructor parameters of the view models, such as the navigation and Firebase services, are
 * supplied by the container when an instance is first built.
 */
using TORDARIX.Infrastructure;
using TORDARIX.Infrastructure.Services;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;

namespace TORDARIX.ViewModel
{
    /// <summary>
    /// This class contains static references to all the view models in the
    /// application and provides an entry point for the bindings.
    /// </summary>
    public class ViewModelLocator
    {
        /// <summary>
        /// Initializes a new instance of the ViewModelLocator class.
        /// </summary>
        public ViewModelLocator()
        {
            // The provider wraps SimpleIoc.Default, so ServiceLocator.Current in the getters
            // resolves from the same container that the registrations below fill.
            ServiceLocator.SetLocatorProvider(() => new SimpleIocServiceLocator(SimpleIoc.Default));
            // A type registered without a key is served by SimpleIoc as one shared instance,
            // created on the first GetInstance call.
            SimpleIoc.Default.Register<MainViewModel>();
            SimpleIoc.Default.Register<LoginViewModel>();
            SimpleIoc.Default.Register<BookingsViewModel>();
            SimpleIoc.Default.Register<AnnouncementsViewModel>();
            SimpleIoc.Default.Register<PoliciesViewModel>();
            SimpleIoc.Default.Register<CreateBookingViewModel>();
            SimpleIoc.Default.Register<RoomsViewModel>();
            SimpleIoc.Default.Register<PolicyViewViewModel>();
            SimpleIoc.Default.Register<IssuesViewModel>();
        }

        public MainViewModel MainViewModel
        {
            get
            {
                // Each getter returns that cached instance, so state such as a loaded list stays
                // between visits to a page.
                return ServiceLocator.Current.GetInstance<MainViewModel>();
            }
        }

        public RoomsViewModel RoomsViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<RoomsViewModel>();
            }
        }

        public CreateBookingViewModel CreateBookingViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<CreateBookingViewModel>();
            }
        }

        public LoginViewModel LoginViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<LoginViewModel>();
            }
        }

        public BookingsViewModel BookingsViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<BookingsViewModel>();
            }
        }

        public PolicyViewViewModel PolicyViewViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<PolicyViewViewModel>();
            }
        }

        public AnnouncementsViewModel AnnouncementsViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<AnnouncementsViewModel>();
            }
        }

        public PoliciesViewModel PoliciesViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<PoliciesViewModel>();
            }
        }

        public IssuesViewModel IssuesViewModel
        {
            get
            {
                return ServiceLocator.Current.GetInstance<IssuesViewModel>();
            }
        }

        /// <summary>
        /// Cleanup has an empty body, so nothing is released or unregistered here.
        /// </summary>
        public static void Cleanup()
        {
        }
    }
}
