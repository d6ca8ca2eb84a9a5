using System.Collections.Generic;
using System.Threading.Tasks;
using TORDARIX.Model;
using Firebase.Xamarin.Database;
using Firebase.Xamarin.Database.Query;
using TORDARIX.Helpers;
using Xamarin.Forms;
using System;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;

namespace TORDARIX.Infrastructure.Services
{
    /// <summary>
    /// Firebase service containing api methods for retreiving different firebase api like authentication and firebase realtime database
    /// </summary>
    public class FirebaseService : IFirebaseService
    {
        private static string FirebaseApiKey => AppConstants.Firebase.APIKey;
        private static string FirebaseBaseUrl => AppConstants.Firebase.FirebaseUrl;

        /// <summary>
        /// Refresh the firebase authentication user token
        /// </summary>
        /// <returns>bool</returns>
        public async Task<bool> RefreshToken(string currentToken)
        {
            try
            {
                var httpClient = new HttpClient();
                // The value is sent as a refresh_token grant, so currentToken has to be the
                // refresh token the endpoint issued.
                var requestString = $"{{\"grant_type\": \"refresh_token\",\"refresh_token\":\"{currentToken}\"}}";

                var response = await httpClient
                    .PostAsync(AppConstants.Firebase.TokenRefreshUrl.Formatted(FirebaseApiKey),
                               new StringContent(requestString, Encoding.UTF8, "application/json"))
                    .ConfigureAwait(false);

                if (response.IsSuccessStatusCode)
                {
                    // After ConfigureAwait(false) above, this and RefreshSettings may run on a
                    // thread-pool thread rather than the UI thread.
                    var stringResult = await response.Content.ReadAsStringAsync();

                    var refreshTokenResponse =
                        JsonConvert.DeserializeObject<RefreshTokenResponse>(stringResult);
                    // True comes back only after the body parses and RefreshSettings has run. A
                    // body that deserializes to null makes this call throw, and the catch turns
                    // that into false.
                    refreshTokenResponse.RefreshSettings();

                    return true;
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        
        /// <summary>
        /// API to get user details from realtime database
        /// </summary>
        /// <param name="uid">user unique id</param>
        /// <returns>FirebaseUser</returns>
        public async Task<FirebaseUser> GetUser(string uid)
        {
            // Starts as an empty object, so callers get a non-null FirebaseUser when no record
            // matches or the read fails.
            var user = new FirebaseUser();
            try
            {
                // Settings.FirebaseToken is read when the query is built, so each call uses
                // whatever token is stored at that moment.
                var firebase = new FirebaseClient(FirebaseBaseUrl);

                // Start the client with OAuth application token
                var query = firebase
                  .Child("Users")
                  .OrderByKey()
                  .StartAt(uid)
                  .EndAt(uid)
                  .LimitToFirst(1)
                  .WithAuth(Settings.FirebaseToken);

                var items = await query
                  .OnceAsync<FirebaseUser>();

                // LimitToFirst(1) allows at most one item, so this loop assigns once at most.
                foreach (var item in items)
                {
                    user = item.Object;
                }
            }
            catch (Exception)
            {
            }

            return user;
        }

        /// <summary>
        /// API to update booking user profile details
        /// </summary>
        /// <param name="user">logged in FirebaseUser</param>
        /// <returns></returns>
        public async Task UpdateUser(FirebaseUser user)
        {
            try
            {
                var firebase = new FirebaseClient(FirebaseBaseUrl);

                // PutAsync writes the whole object to Users/{UID}, so any field left unset on user
                // is overwritten there as well. A null user or a failed write is thrown on to the
                // caller.
                await firebase
                    .Child("Users")
                    .Child(user.UID)
                    .WithAuth(Settings.FirebaseToken)
                    .PutAsync<FirebaseUser>(user);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// API to get bookings for a room
        /// </summary>
        /// <param name="selectedRoom">selected room to get bookings</param>
        /// <returns>List Of Booking</returns>
        public async Task<List<Booking>> GetBookings(Room selectedRoom)
        {
            // An empty list means either that no bookings matched or that the read failed. Callers
            // cannot tell the two apart.
            var bookings = new List<Booking>();
            try
            {
                var firebase = new FirebaseClient(FirebaseBaseUrl);

                // Start the client with OAuth application token
                var query = firebase
                  .Child("Bookings")
                  .OrderBy("RoomName")
                  .StartAt(selectedRoom.Name)
                  .EndAt(selectedRoom.Name)
                  .WithAuth(Settings.FirebaseToken);

                var items = await query
                 .OnceAsync<Booking>();

                foreach (var item in items)
                {
                    bookings.Add(item.Object);
                }
            }
            catch (Exception)
            {
            }

            return bookings;
        }

        /// <summary>
        /// API to get rooms
        /// </summary>
        /// <returns>List Of Rooms</returns>
        public async Task<List<Room>> GetRooms()
        {
            // As with the other list reads, any failure yields an empty list rather than an
            // exception.
            var rooms = new List<Room>();
            try
            {
                var firebase = new FirebaseClient(FirebaseBaseUrl);

                var query = firebase
                  .Child("Rooms")
                  .WithAuth(Settings.FirebaseToken);

                var items = await query
                 .OnceAsync<Room>();

                foreach (var item in items)
                {
                    rooms.Add(item.Object);
                }
            }
            catch (Exception)
            {
            }

            return rooms;
        }

        /// <summary>
        /// API to get Policies
        /// </summary>
        /// <returns>List Of Policies</returns>
        public async Task<List<Policy>> GetPolicies()
        {
            var policies = new List<Policy>();
            try
            {
                var firebase = new FirebaseClient(FirebaseBaseUrl);

                var query = firebase
                  .Child("Policies")
                  .OrderBy("ModifiedDate")
                  .WithAuth(Settings.FirebaseToken);

                var items = await query
                 .OnceAsync<Policy>();

                foreach (var item in items)
                {
                    policies.Add(item.Object);
                }
            }
            catch (Exception)
            {
            }

            return policies;
        }

        /// <summary>
        /// API to get Issues
        /// </summary>
        /// <returns>List Of Issues</returns>
        public async Task<List<Issue>> GetIssues()
        {
            var issues = new List<Issue>();
            try
            {
                var firebase = new FirebaseClient(FirebaseBaseUrl);

                var query = firebase
                  .Child("Issues")
                  .OrderByKey()
                  .WithAuth(Settings.FirebaseToken);

                var items = await query
                 .OnceAsync<Issue>();

                foreach (var item in items)
                {
                    issues.Add(item.Object);
                }
            }
            catch (Exception)
            {
            }

            return issues;
        }

        /// <summary>
        /// API to get Announcements
        /// </summary>
        /// <returns>List Of Announcements</returns>
        public async Task<List<Announcement>> GetAnnouncements()
        {
            var announcements = new List<Announcement>();
            try
            {
                var firebase = new FirebaseClient(FirebaseBaseUrl);

                var query = firebase
                  .Child("Announcements")
                  .OrderByKey()
                  .WithAuth(Settings.FirebaseToken);

                var items = await query
                 .OnceAsync<Announcement>();

                foreach (var item in items)
                {
                    announcements.Add(item.Object);
                }
            }
            catch (Exception)
            {
            }

            return announcements;
        }

        /// <summary>
        /// Api to add booking to firebase realtime database
        /// </summary>
        /// <param name="BookingDate">Date of booking</param>
        /// <param name="MeetingFor">Room booking reason</param>
        /// <param name="IsAllDay">Multiple day booking</param>
        /// <param name="FromTime">booking from timestamp</param>
        /// <param name="ToTime">booking to timestamp</param>
        /// <param name="SelectedRoom">selected room for booking</param>
        /// <returns>bool</returns>
        public async Task<bool> AddBooking(DateTime BookingDate, string MeetingFor, bool IsAllDay, TimeSpan FromTime, TimeSpan ToTime, Room SelectedRoom)
        {
            var isBookingSuccessfull = false;
            try
            {
                var firebase = new FirebaseClient(FirebaseBaseUrl);

                // FromTime and ToTime use only Hours, Minutes and Seconds of each TimeSpan on
                // BookingDate's day. Days and milliseconds are dropped, so a span of 1.01:30:00
                // becomes 01:30 on the booking day. BookingDate is stored as an eight-digit
                // year-month-day integer, so numeric order follows calendar order.
                var newBooking = await firebase
                  .Child("Bookings")
                  .WithAuth(Settings.FirebaseToken)
                  .PostAsync(new Booking
                  {
                      MeetingFor = MeetingFor,
                      IsAllDay = IsAllDay,
                      FromTime = new DateTime(BookingDate.Year, BookingDate.Month, BookingDate.Day, FromTime.Hours, FromTime.Minutes, FromTime.Seconds),
                      ToTime = new DateTime(BookingDate.Year, BookingDate.Month, BookingDate.Day, ToTime.Hours, ToTime.Minutes, ToTime.Seconds),
                      RoomName = SelectedRoom.Name,
                      RoomExt = SelectedRoom.Extension,
                      BookingDate = BookingDate.ToString("yyyyMMdd").ToInt()
                  }, false);

                // A returned object with a non-null Key is the only sign the post worked. Any
                // exception leaves the result false.
                if (newBooking.IsNotNull() && newBooking.Key.IsNotNull())
                {
                    isBookingSuccessfull = true;
                }
            }
            catch (Exception)
            {
            }

            return isBookingSuccessfull;
        }

        /// <summary>
        /// Api to notify via notification support team with issue
        /// </summary>
        /// <param name="notificationId">The issue notification id which request help</param>
        /// <param name="senderId">The unique user id</param>
        /// <returns>String</returns>
        public async Task<string> SendNotification(string notificationId, string senderId)
        {
            // An empty string is returned for a failed request or a non-success status. Otherwise
            // the raw response body comes back unparsed.
            var message = string.Empty;
            try
            {
                var httpClient = new HttpClient();
                var response = await httpClient
                    .GetAsync(AppConstants.Firebase.NotifyUrl.Formatted(notificationId, senderId))
                    .ConfigureAwait(false);
                
                if (response.IsSuccessStatusCode)
                {
                    var stringResult = await response.Content.ReadAsStringAsync();
                    
                    var result = stringResult;
                    message = result;
                }
            }
            catch (Exception)
            {
            }

            return message;
        }
    }
}
