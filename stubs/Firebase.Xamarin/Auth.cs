// Stand-in for Firebase.Xamarin's email sign-in (Firebase.Xamarin.Auth), which NuGet does not
// serve here. Only the members the app calls. It posts the email and password with the API key
// to the sign-in endpoint: Firebase's public one, or the address in FIREBASE_AUTH_URL.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Firebase.Xamarin.Auth
{
    public class FirebaseConfig
    {
        public FirebaseConfig(string apiKey)
        {
            ApiKey = apiKey;
        }

        public string ApiKey { get; }
    }

    public class User
    {
        public string LocalId { get; set; }
        public string DisplayName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string PhotoUrl { get; set; }
    }

    public class FirebaseAuthLink
    {
        public string FirebaseToken { get; set; }
        public string RefreshToken { get; set; }
        public int ExpiresIn { get; set; }
        public User User { get; set; }
    }

    /// <summary>Thrown when the email is unknown or the password is wrong.</summary>
    public class FirebaseIncorrectPasswordException : Exception
    {
        public FirebaseIncorrectPasswordException(string reason) : base(reason) { }
    }

    public class FirebaseAuthException : Exception
    {
        public FirebaseAuthException(string reason) : base(reason) { }
    }

    public class FirebaseAuthProvider
    {
        const string SignInUrl = "https://identitytoolkit.googleapis.com/v1/accounts:signInWithPassword?key=";
        static readonly HttpClient http = new HttpClient();
        readonly FirebaseConfig config;

        public FirebaseAuthProvider(FirebaseConfig config)
        {
            this.config = config;
        }

        public async Task<FirebaseAuthLink> SignInWithEmailAndPasswordAsync(string email, string password)
        {
            // The library always posts to Google's address, while this stub lets the environment
            // variable redirect sign-in.
            var url = (Environment.GetEnvironmentVariable("FIREBASE_AUTH_URL") ?? SignInUrl) + Uri.EscapeDataString(config.ApiKey);
            var body = JsonConvert.SerializeObject(new { email, password, returnSecureToken = true });
            var response = await http.PostAsync(url, new StringContent(body, Encoding.UTF8, "application/json")).ConfigureAwait(false);
            var json = JObject.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
            if (!response.IsSuccessStatusCode)
            {
                var reason = (string)json.SelectToken("error.message") ?? response.StatusCode.ToString();
                if (reason == "EMAIL_NOT_FOUND" || reason == "INVALID_PASSWORD")
                    throw new FirebaseIncorrectPasswordException(reason);
                throw new FirebaseAuthException(reason);
            }
            return new FirebaseAuthLink
            {
                FirebaseToken = (string)json["idToken"],
                RefreshToken = (string)json["refreshToken"],
                ExpiresIn = (int)json["expiresIn"],
                User = json.ToObject<User>()
            };
        }
    }
}
