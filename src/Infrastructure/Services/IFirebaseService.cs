/*
 * Gathers the app's back-end calls behind one asynchronous interface. Reads come back as whole
 * List<T> or model results. AddBooking takes a booking's parts as separate arguments plus its
 * room, and both AddBooking and RefreshToken answer with a bool.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TORDARIX.Model;

namespace TORDARIX.Infrastructure.Services
{
    public interface IFirebaseService
    {
        Task<bool> RefreshToken(string currentToken);
        Task<FirebaseUser> GetUser(string uid);
        Task UpdateUser(FirebaseUser user);
        Task<List<Booking>> GetBookings(Room selectedRoom);
        Task<List<Room>> GetRooms();
        Task<List<Policy>> GetPolicies();
        Task<List<Issue>> GetIssues();
        Task<List<Announcement>> GetAnnouncements();
        Task<bool> AddBooking(DateTime BookingDate, string MeetingFor, bool IsAllDay, TimeSpan FromTime, TimeSpan ToTime, Room SelectedRoom);
        Task<string> SendNotification(string notificationId, string senderId);
    }
}
