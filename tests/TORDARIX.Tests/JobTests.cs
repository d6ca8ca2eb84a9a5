/*
 * Drives the app the way a user would, through PhoneRun, and checks what it shows: the page Title,
 * the Screen text and the alert Output. Each PhoneRun is a separate app start. Settings and the
 * backend data carry over from one run to the next within a test, so a test can sign in during one
 * run and check the stored login in the next. Failing services are produced by pointing
 * FIREBASE_AUTH_URL or TORDARIX_FIREBASE_URL at Backend.ClosedAddress(). Each override is undone
 * in a finally block, so a failed assertion can't leave a broken address for later tests.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TORDARIX.Helpers;
using TORDARIX.Infrastructure.Services;
using Xunit;

namespace TORDARIX.Tests
{
    /// <summary>Each job as a user does it, through App on the stand-in phone host.</summary>
    public class JobTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts from FreshInstall with
        /// no stored login and no recorded devices.
        /// </summary>
        public JobTests()
        {
            Backend.FreshInstall();
        }

        [Fact]
        public void StartShowsLoginUnlessAStoredLoginStillRefreshes()
        {
            // After a fresh install nothing is stored, so the first start lands on the Login page.
            using (var phone = new PhoneRun())
                Assert.Equal("=== Login ===", phone.Title);
            using (var phone = new PhoneRun())
                Assert.Equal("=== TORDARIX ===", phone.SignIn().Title);
            // The token stored by the sign-in above; the next start must replace it by refreshing.
            var token = Settings.FirebaseToken;
            using (var phone = new PhoneRun())
                Assert.Equal("=== TORDARIX ===", phone.Title);
            Assert.NotEqual(token, Settings.FirebaseToken);
            // The backend never issued this refresh token, so refreshing fails and the start falls
            // back to Login.
            Settings.RefreshToken = "not-issued";
            using (var phone = new PhoneRun())
                Assert.Equal("=== Login ===", phone.Title);
        }

        [Fact]
        public async Task SignInStoresTheSessionAndRecordsThisDeviceOnceUnderItsNewestToken()
        {
            using (var phone = new PhoneRun())
                Assert.Contains("[1] <icon F0C0> Bookings", phone.SignIn("sam.okafor@tordarix.example", "sam-pass-2").Screen);
            Assert.True(Settings.IsLoggedIn);
            Assert.Equal("uid-sam", Settings.UserId);
            Assert.Equal("Okafor", Settings.LastName);
            using (var phone = new PhoneRun())
                phone.Back();
            // Clearing only IsLoggedIn makes the next start show Login again, while the device
            // token stays the same, so signing in a second time must not add a second device
            // entry.
            Settings.IsLoggedIn = false;
            using (var phone = new PhoneRun())
                phone.SignIn("sam.okafor@tordarix.example", "sam-pass-2");
            var user = await new FirebaseService().GetUser("uid-sam");
            // Assert.Single proves that the repeated sign-ins and the start in between left one
            // device entry for this user.
            var device = Assert.Single(user.Devices);
            Assert.Equal(Settings.DeviceToken, device.Token);
            Assert.Equal("PhoneHost", device.OS);

            // The platform was given a new push token: at sign-in, and at a start while signed in.
            Settings.OldDeviceToken = Settings.DeviceToken;
            Settings.DeviceToken = "refreshed-at-sign-in";
            Settings.IsLoggedIn = false;
            using (var phone = new PhoneRun())
                phone.SignIn("sam.okafor@tordarix.example", "sam-pass-2");
            // Still a single entry, so the device recorded under the old token was replaced rather
            // than added.
            Assert.Equal("refreshed-at-sign-in", Assert.Single((await new FirebaseService().GetUser("uid-sam")).Devices).Token);
            Settings.OldDeviceToken = Settings.DeviceToken;
            Settings.DeviceToken = "refreshed-at-start";
            // No SignIn here: a start with a stored login must record the new token by itself.
            using (var phone = new PhoneRun())
                Assert.Equal("=== TORDARIX ===", phone.Title);
            Assert.Equal("refreshed-at-start", Assert.Single((await new FirebaseService().GetUser("uid-sam")).Devices).Token);
        }

        [Fact]
        public void SignInTellsWhatWentWrong()
        {
            // One run serves every attempt, because each failed sign-in leaves the app on the
            // Login page.
            using var phone = new PhoneRun();
            // A password is missing, so the app rejects the attempt before contacting the service.
            Assert.Contains("Please enter email and password", phone.Type("Email", "anna.berg@tordarix.example").Tap("(Login)").Screen);
            Assert.Contains("Password/Email is incorrect", phone.SignIn(password: "wrong").Screen);
            Assert.Contains("Password/Email is incorrect", phone.SignIn(email: "nobody@tordarix.example").Screen);
            // Nothing answers at this address, so the sign-in request fails outright instead of
            // being refused.
            Environment.SetEnvironmentVariable("FIREBASE_AUTH_URL", Backend.ClosedAddress() + "v1/accounts:signInWithPassword?key=");
            try
            {
                Assert.Contains("Unable to login at this moment, please try again", phone.SignIn().Screen);
            }
            finally
            {
                Environment.SetEnvironmentVariable("FIREBASE_AUTH_URL", Backend.SignInUrl);
            }
            Assert.Equal("=== Login ===", phone.Title);
            // None of the failed attempts may leave a stored login behind.
            Assert.False(Settings.IsLoggedIn);

            // Signed in, but this device can't be recorded on the user.
            Environment.SetEnvironmentVariable("TORDARIX_FIREBASE_URL", Backend.ClosedAddress());
            try
            {
                Assert.Contains("Unable to login at this moment, please try again", phone.SignIn().Screen);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TORDARIX_FIREBASE_URL", Backend.Url + "/");
            }
            // Recording the device failed after authentication succeeded, and the app still treats
            // it as a failed login and stays on Login.
            Assert.Equal("=== Login ===", phone.Title);
        }

        [Fact]
        public void MenuTilesOpenTheirPages()
        {
            // SignIn and Tap return the run itself, so the steps can be chained, and Back returns
            // to the menu between tiles.
            using var phone = new PhoneRun().SignIn();
            Assert.Equal("=== Rooms ===", phone.Tap("Bookings").Title);
            Assert.Equal("=== Announcements ===", phone.Back().Tap("Announcements").Title);
            Assert.Equal("=== Policies ===", phone.Back().Tap("Policies").Title);
            Assert.Equal("=== Support ===", phone.Back().Tap("Support").Title);
        }

        [Fact]
        public void ARoomsBookingsListTheNewBookingAfterItIsMade()
        {
            using var phone = new PhoneRun().SignIn().Tap("Bookings").Tap("Tulip");
            Assert.Equal("=== Tulip's bookings ===", phone.Title);
            Assert.DoesNotContain("Sprint planning", phone.Screen);
            // The icon opens the new-booking form. Tapping Switch marks the booking as all day,
            // which is why the Time field disappears below.
            phone.Tap("<icon F055>").Type("Meeting for", "Quarterly review").Type("Date", "2026-12-21")
                .Type("Time", "13:00").Tap("Switch");
            Assert.DoesNotContain("Time:", phone.Screen);
            phone.Tap("(Submit)");
            Assert.Equal("=== Tulip's bookings ===", phone.Title);
            // An all-day booking is listed as "All day" instead of its hours.
            Assert.Contains("All day | Quarterly review", phone.Screen);
        }

        [Fact]
        public void AnnouncementsAndPoliciesShowTheirContent()
        {
            using var phone = new PhoneRun().SignIn().Tap("Announcements");
            Assert.Contains("Office closed on 24 & 25 December.", phone.Screen);
            Assert.Contains("Welcome our new colleague Sam Okafor!", phone.Screen);
            phone.Back().Tap("Policies").Tap("Leave policy");
            Assert.Equal("=== Leave policy ===", phone.Title);
            // A policy's body reaches the page as HTML shown in a WebView.
            Assert.Contains("WebView: <html><body><h1>Leave policy</h1><p>Request leave at least <b>two weeks</b> ahead.</p></body></html>", phone.Screen);
        }

        [Fact]
        public void TappingAnIssueCallsTheSupportTeam()
        {
            using var phone = new PhoneRun().SignIn().Tap("Support").Tap("Printer jam");
            // The alert reports how many support devices were notified, one for the seeded data.
            Assert.Contains("** Alert: Success!: Support team notified about \"Printer jam\": 1 support device(s). [Ok]", phone.Output);
        }
    }
}
