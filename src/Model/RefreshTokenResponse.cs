/*
 * Mirrors a token refresh response; the lowercase underscore property names let a name-matching
 * JSON deserializer fill them.
 */
namespace TORDARIX.Model {
    public class RefreshTokenResponse {
        public int expires_in { get; set; }
        public string token_type { get; set; }
        public string refresh_token { get; set; }
        public string id_token { get; set; }
        public string user_id { get; set; }
        public string project_id { get; set; }
        public string access_token { get; set; }
    }
}
