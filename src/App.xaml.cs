/*
 * Sets up the Xamarin.Forms application. It registers a navigation service, with a key for each
 * page, and a Firebase service in the SimpleIoc container, or reuses instances that are already
 * registered. It then picks the first page from the saved login state and hands that page to both
 * the navigation service and MainPage. Beside it sit the Firebase endpoints and collection names;
 * the three URLs read an environment variable first and fall back to the built-in value.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TORDARIX.Pages;
using TORDARIX.ViewModel;
using TORDARIX.Infrastructure.Services;
using GalaSoft.MvvmLight.Ioc;
using DLToolkit.Forms.Controls;

namespace TORDARIX
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class App : Application
	{
		private INavigationService navigationService;
		private IFirebaseService firebaseService;

		static ViewModelLocator _locator;
		public static ViewModelLocator Locator
		{
			// Created on first read and reused on every later read.
			get { return _locator ?? (_locator = new ViewModelLocator()); }
		}

		public App()
		{
			InitializeComponent();
			FlowListView.Init();

			//initialize navigation service
			if (!SimpleIoc.Default.IsRegistered<INavigationService>())
			{
				navigationService = new NavigationService();
				navigationService.Configure(AppPages.MainPage, typeof(MainPage));
				navigationService.Configure(AppPages.LoginPage, typeof(LoginPage));
				navigationService.Configure(AppPages.BookingsPage, typeof(BookingsPage));
				navigationService.Configure(AppPages.AnnouncementsPage, typeof(AnnouncementsPage));
				navigationService.Configure(AppPages.PoliciesPage, typeof(PoliciesPage));
				navigationService.Configure(AppPages.SupportPage, typeof(SupportPage));
				navigationService.Configure(AppPages.CreateBookingPage, typeof(CreateBookingPage));
				navigationService.Configure(AppPages.RoomsPage, typeof(RoomsPage));
				navigationService.Configure(AppPages.PolicyViewPage, typeof(PolicyViewPage));

				// The factory returns the same instance each time, so everything that resolves the
				// interface shares this configured service.
				SimpleIoc.Default.Register<INavigationService>(() => { return navigationService; });
			}
			else
			{
				// Reuses the registered instance, so its page mappings are whatever its registrar
				// configured.
				navigationService = SimpleIoc.Default.GetInstance<INavigationService>();
			}

			//initialize firebase service
			if (!SimpleIoc.Default.IsRegistered<IFirebaseService>())
			{
				firebaseService = new FirebaseService();
				SimpleIoc.Default.Register<IFirebaseService>(() => { return firebaseService; });
			}
			else
			{
				firebaseService = SimpleIoc.Default.GetInstance<IFirebaseService>();
			}

			//displayed page.
			NavigationPage firstPage = GetFirstPage(firebaseService);

			// The same NavigationPage becomes MainPage, so the service navigates within the stack
			// that is on screen.
			navigationService.Initialize(firstPage);

			MainPage = firstPage;
		}

		protected override void OnStart()
		{
			// Handle when your app starts
		}

		protected override void OnSleep()
		{
			// Handle when your app sleeps
		}

		protected override void OnResume()
		{
			// Handle when your app resumes
		}

		private NavigationPage GetFirstPage(IFirebaseService firebaseService)
		{
			NavigationPage navPage;

			// A saved login opens MainPage only if the token refresh reports success. Because
			// .Result waits on the task, the constructor blocks until the refresh finishes. A
			// failed refresh or no saved login shows LoginPage instead.
			if (Helpers.Settings.IsLoggedIn)
			{
				//try to refresh token
				if (firebaseService.RefreshToken(Helpers.Settings.RefreshToken).Result)
				{
					navPage = new NavigationPage(new MainPage());
				}
				else
				{
					navPage = new NavigationPage(new LoginPage());
				}
			}
			else
			{
				navPage = new NavigationPage(new LoginPage());
			}

			return navPage;
		}
	}

	public class AppConstants
	{
		public class Firebase
		{
			public const string APIKey = "YOUR_FIREBASE_API_KEY";
			/// <summary>
			/// {0} takes the API key. Each URL may be set by the environment variable named beside it.
			/// </summary>
			public static string TokenRefreshUrl => Setting("TORDARIX_TOKEN_REFRESH_URL", "https://securetoken.googleapis.com/v1/token?key={0}");
			public static string FirebaseUrl => Setting("TORDARIX_FIREBASE_URL", "https://booking-db.example/");
			/// <summary>
			/// {0} takes the issue id and {1} takes the sender id, matching the query parameters.
			/// </summary>
			public static string NotifyUrl => Setting("TORDARIX_NOTIFY_URL", "https://booking-functions.example/CallSupportTeam?IssueId={0}&SenderId={1}");

			/// <summary>
			/// Reads the environment on every property access, so a variable set later takes
			/// effect.
			/// </summary>
			static string Setting(string name, string shipped) => System.Environment.GetEnvironmentVariable(name) ?? shipped;
		}

		public class DBCollection
		{
			public const string Bookings	= "Bookings";
			public const string AppSettings = "AppSettings";
			public const string Announcements = "Announcements";
			public const string Policies	= "Policies";
			public const string Support		= "Support";
			public const string Rooms		= "Rooms";
			public const string BookedDates = "BookedDates";
			public const string Users		= "Users";
			public const string Issues		= "Issues";
		}

	}
}
