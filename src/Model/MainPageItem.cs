/*
 * One main-page entry: icon, text and background colours, display name, and its AppPages key.
 */
namespace TORDARIX.Model {
    public class MainPageItem {
        public string Icon { get; set; }
        public string TextColor { get; set; }
        public string BackGroundColor { get; set; }
        public string PageName { get; set; }
        public AppPages PageKey { get; set; }
    }
}
