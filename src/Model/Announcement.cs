/*
 * Holds one announcement's text with its announcement and expiry dates.
 */
using System;

namespace TORDARIX.Model {
    public class Announcement {
        public DateTime AnnouncementDate { get; set; }
        public string Content { get; set; }
        public DateTime ExpiresOn { get; set; }
    }
}
