/*
 * Unit tests for the pieces the pages rely on: the value converters, NavigationService, values
 * stored through Settings, and the string and date extension methods. Most tests build the object
 * and call it directly, without starting the app. The navigation test initialises the phone
 * platform first, because it creates Xamarin.Forms pages.
 */
using System;
using System.IO;
using System.Linq;
using TORDARIX.Converters;
using TORDARIX.Helpers;
using TORDARIX.Infrastructure.Services;
using TORDARIX.Model;
using Xamarin.Forms;
using Xunit;

namespace TORDARIX.Tests
{
    public class ConverterTests
    {
        [Fact]
        public void ABookingShowsAllDayOrItsHoursAndMinutes()
        {
            var converter = new BookingToTimingConverter();
            // Hours and minutes are each padded to two digits, so 9:05 and 17:30 read "09:05 -
            // 17:30".
            var booking = new Booking { FromTime = new DateTime(2026, 12, 14, 9, 5, 0), ToTime = new DateTime(2026, 12, 14, 17, 30, 0) };
            Assert.Equal("09:05 - 17:30", converter.Convert(booking, typeof(string), null, null));
            // Once IsAllDay is set, the times are ignored.
            booking.IsAllDay = true;
            Assert.Equal("All day", converter.Convert(booking, typeof(string), null, null));
        }

        [Fact]
        public void InvertBooleanTurnsEachWayRound()
        {
            var converter = new InvertBooleanConverter();
            Assert.Equal(false, converter.Convert(true, typeof(bool), null, null));
            Assert.Equal(true, converter.Convert(false, typeof(bool), null, null));
            // ConvertBack inverts the value as well.
            Assert.Equal(false, converter.ConvertBack(true, typeof(bool), null, null));
        }

        [Fact]
        public void EachPriorityHasItsOwnColourInAnyCase()
        {
            var converter = new PriorityToColorConverter();
            Color ColourOf(string priority) => (Color)converter.Convert(priority, typeof(Color), null, null);
            Assert.Equal(ColourOf("High"), ColourOf("HIGH"));
            Assert.Equal(ColourOf("Medium"), ColourOf("medium"));
            Assert.Equal(ColourOf("Low"), ColourOf("lOw"));
            // Null gets the same colour as "Urgent". The count of 4 below shows this colour
            // differs from those for High, Medium and Low.
            Assert.Equal(ColourOf("Urgent"), ColourOf(null));
            Assert.Equal(4, new[] { ColourOf("High"), ColourOf("Medium"), ColourOf("Low"), ColourOf("Urgent") }.Distinct().Count());
        }
    }

    public class NavigationServiceTests
    {
        /// <summary>
        /// It takes a Room in its constructor, so the Title shows whether NavigateTo passed its
        /// parameter to the page it built.
        /// </summary>
        class RoomPage : ContentPage
        {
            public RoomPage(Room room)
            {
                Title = room.Name;
            }
        }

        [Fact]
        public void NavigateToPushesTheConfiguredPageMadeWithItsParameterAndGoBackPopsIt()
        {
            // Xamarin.Forms must be initialised before any page can be created.
            PhoneHost.Platform.Init();
            var service = new NavigationService();
            service.Configure(AppPages.BookingsPage, typeof(RoomPage));
            service.Configure(AppPages.PoliciesPage, typeof(ContentPage));
            var first = new NavigationPage(new ContentPage());
            var second = new NavigationPage(new ContentPage());
            service.Initialize(first);
            // The later Initialize takes over: pages are pushed onto second, and first keeps only
            // its root page.
            service.Initialize(second);

            service.NavigateTo(AppPages.BookingsPage, new Room { Name = "Lotus" });
            Assert.Equal("Lotus", Assert.IsType<RoomPage>(second.CurrentPage).Title);
            service.NavigateTo(AppPages.PoliciesPage);
            // The root, the RoomPage and the plain ContentPage make three pages.
            Assert.Equal(3, second.Navigation.NavigationStack.Count);
            service.GoBack();
            Assert.IsType<RoomPage>(second.CurrentPage);
            Assert.Single(first.Navigation.NavigationStack);
        }
    }

    public class SettingsTests
    {
        [Fact]
        public void ValuesLastThroughTheStore()
        {
            // After FreshInstall the getters return their defaults, false and an empty string.
            Backend.FreshInstall();
            Assert.False(Settings.IsLoggedIn);
            Assert.Equal(string.Empty, Settings.UserId);
            // The time is created with DateTimeKind.Local, so the value read back can compare
            // equal to it.
            var lastLogin = new DateTime(2026, 12, 13, 8, 30, 15, DateTimeKind.Local);

            Settings.UserId = "uid-lasting";
            Settings.ExpiresIn = 3600;
            Settings.IsLoggedIn = true;
            Settings.LastLogin = lastLogin;

            // Values are written to Settings.json under the application data folder, not only held
            // in memory.
            Assert.Contains("uid-lasting", File.ReadAllText(Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Plugin.Settings", "Settings.json")));
            Assert.Equal("uid-lasting", Settings.UserId);
            Assert.Equal(3600, Settings.ExpiresIn);
            Assert.True(Settings.IsLoggedIn);
            Assert.Equal(lastLogin, Settings.LastLogin);
        }
    }

    public class ExtensionMethodsTests
    {
        [Fact]
        public void IsNullCountsABlankStringOnlyWhenItIsTypedAsString()
        {
            // The string overload treats whitespace as null, while the object overload counts only
            // a real null.
            Assert.True("  ".IsNull());
            Assert.False(((object)"  ").IsNull());
            Assert.True(((object)null).IsNull());
            Assert.True("a".IsNotNull());
        }

        [Theory]
        [InlineData("3", true, 3)]
        [InlineData("0", false, 0)]
        [InlineData("1.5", false, 0)]
        [InlineData("abc", false, 0)]
        [InlineData(null, false, 0)]
        public void OnlyWholeNumbersCountForIsNotZeroAndToInt(string text, bool notZero, int number)
        {
            // "0" parses but is zero, so it is not counted as non-zero. "1.5" is not a whole
            // number, so it gives false and 0, as text and null do.
            Assert.Equal(notZero, text.IsNotZero());
            Assert.Equal(number, text.ToInt());
        }

        [Fact]
        public void YesNoAndTrueFalseConvert()
        {
            Assert.True("Yes".YNtoTF());
            Assert.True("yep".YNtoTF());
            Assert.False("no".YNtoTF());
            Assert.False(((string)null).YNtoTF());
            Assert.Equal("Yes", true.TFtoYN());
            Assert.Equal("No", "FALSE".TFtoYN());
            // Text that is neither true nor false gives an empty string.
            Assert.Equal("", "maybe".TFtoYN());
        }

        [Fact]
        public void IfNullSubstitutesOnlyNull()
        {
            Assert.Equal("x", ((string)null).IfNull("x"));
            // An empty string is not null, so it is kept.
            Assert.Equal("", "".IfNull("x"));
        }

        [Theory]
        [InlineData(30, "just now")]
        [InlineData(90, "1 minute ago")]
        [InlineData(150, "2 minutes ago")]
        [InlineData(5400, "1 hour ago")]
        [InlineData(5 * 3600, "5 hours ago")]
        [InlineData(25 * 3600, "yesterday")]
        [InlineData(3 * 86400, "3 days ago")]
        [InlineData(8 * 86400, "2 weeks ago")]
        [InlineData(40 * 86400, null)]
        [InlineData(-2 * 86400, null)]
        public void PrettyDateNamesEachRange(int secondsAgo, string expected)
        {
            // Each range is traced in the data: 90 s gives "1 minute ago", 5400 s (1.5 h) gives "1
            // hour ago", 25 h gives "yesterday", 8 days gives "2 weeks ago", and 40 days or any
            // time in the future gives null.
            Assert.Equal(expected, DateTime.Now.AddSeconds(-secondsAgo).PrettyDate());
        }
    }
}
