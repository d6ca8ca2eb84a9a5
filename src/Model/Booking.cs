/*
 * One room booking: a from and to time or an all-day flag, the room name and extension, and the
 * MeetingFor text.
 */
using System;

namespace TORDARIX.Model {
    public class Booking {
        public int BookingDate { get; set; }
        public DateTime FromTime { get; set; }
        public DateTime ToTime { get; set; }
        public bool IsAllDay { get; set; }
        public string RoomName { get; set; }
        public string RoomExt { get; set; }
        public string MeetingFor { get; set; }
    }
}
