/*
 * One device of a user: OS, token and an InvalidTokenAttempt number.
 */
using System.Dynamic;

namespace TORDARIX.Model {
    public class UserDevice {
        public string OS { get; set; }
        public string Token { get; set; }
        public int InvalidTokenAttempt { get; set; }
    }
}
