/*
 * A user record holding names, email, type, extension, a support flag, timestamps and the user's
 * devices.
 */
using System;
using System.Collections.Generic;

namespace TORDARIX.Model {
    public class FirebaseUser {

        /// <summary>
        /// Devices starts as an empty list, so adding to it needs no null check unless a caller
        /// assigns null.
        /// </summary>
        public FirebaseUser() {
            Devices = new List<UserDevice>();
        }

        public string UID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string UserType { get; set; }
        public string Ext { get; set; }
        public bool IsSupportUser { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        public List<UserDevice> Devices { get; set; }
    }


}
