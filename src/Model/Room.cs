/*
 * A room's name, extension and two colour values, all kept as strings.
 */
using Xamarin.Forms;

namespace TORDARIX.Model {
    public class Room {
        public string Name { get; set; }
        public string Extension { get; set; }
        public string Color { get; set; }
        public string NameColor { get; set; }
    }
}
