using System;
using System.Linq;
using System.Threading.Tasks;
using Firebase.Xamarin.Auth;
using TORDARIX.Helpers;
using TORDARIX.Infrastructure.Services;
using TORDARIX.Model;
using Xunit;

namespace TORDARIX.Tests
{
    /// <summary>FirebaseService against the stand-in server, signed in as a sample user.</summary>
    public class FirebaseServiceTests
    {
        readonly FirebaseService service = new FirebaseService();

        /// <summary>
        /// xUnit builds a new instance for each test, so every test wipes stored settings and signs
        /// in again. Result blocks until sign-in ends, and its outcome is put into Settings.
        /// </summary>
        public FirebaseServiceTests()
        {
            Backend.FreshInstall();
            new FirebaseAuthProvider(new FirebaseConfig(AppConstants.Firebase.APIKey))
                .SignInWithEmailAndPasswordAsync("anna.berg@tordarix.example", "anna-pass-1").Result.AddToSettings();
        }

        [Fact]
        public async Task RefreshTokenUpdatesSettingsOnlyForATokenTheServerIssued()
        {
            var token = Settings.FirebaseToken;
            // UserId is set to a marker first, so the assert after the refresh shows the refresh
            // rewrote it from the server's answer.
            Settings.UserId = "before";
            Assert.True(await service.RefreshToken(Settings.RefreshToken));
            Assert.Equal("uid-anna", Settings.UserId);
            Assert.NotEqual(token, Settings.FirebaseToken);

            // A token the server never issued must give false and leave Settings as it was.
            Settings.UserId = "before";
            Assert.False(await service.RefreshToken("not-issued"));
            Assert.Equal("before", Settings.UserId);
        }

        [Fact]
        public async Task AddBookingStoresItsDayAndTimesAndGetBookingsListsOnlyThatRoom()
        {
            var room = new Room { Name = "Orchid", Extension = "302" };
            // From is one day and 9:30, yet the stored FromTime is 2027-01-05 09:30, so only the
            // time of day is kept on the booking's date.
            Assert.True(await service.AddBooking(new DateTime(2027, 1, 5), "Retro", false, new TimeSpan(1, 9, 30, 0), new TimeSpan(10, 0, 0), room));

            var bookings = await service.GetBookings(room);
            Assert.All(bookings, b => Assert.Equal("Orchid", b.RoomName));
            var retro = Assert.Single(bookings, b => b.MeetingFor == "Retro");
            // The booking date is stored as the number yyyyMMdd, so 5 January 2027 gives 20270105.
            Assert.Equal(20270105, retro.BookingDate);
            Assert.Equal(new DateTime(2027, 1, 5, 9, 30, 0), retro.FromTime);
            Assert.Equal(new DateTime(2027, 1, 5, 10, 0, 0), retro.ToTime);

            // With a token the server did not issue, AddBooking returns false rather than
            // throwing.
            Settings.FirebaseToken = "not-issued";
            Assert.False(await service.AddBooking(new DateTime(2027, 1, 6), "Refused", false, TimeSpan.Zero, TimeSpan.Zero, room));
        }

        [Fact]
        public async Task GetUserReadsTheUsersRecordAndNoOtherOne()
        {
            var user = await service.GetUser("uid-lee");
            Assert.Equal("Chen", user.LastName);
            Assert.True(user.IsSupportUser);
            Assert.Equal("device-lee-phone", user.Devices.First().Token);

            // A uid absent from the sample data still gives a User, with a null UID and an empty
            // Devices list, not null.
            var unknown = await service.GetUser("uid-bo");
            Assert.Null(unknown.UID);
            Assert.Empty(unknown.Devices);
        }

        [Fact]
        public async Task SendNotificationGivesTheServersTextOrNothingForAnUnknownIssue()
        {
            var text = await service.SendNotification("issue-1", Settings.UserId);
            Assert.StartsWith("Support team notified about \"Network down\": ", text);
            Assert.EndsWith("support device(s).", text);
            // An unknown issue id gives an empty string.
            Assert.Equal(string.Empty, await service.SendNotification("no-such-issue", Settings.UserId));
        }
    }
}
