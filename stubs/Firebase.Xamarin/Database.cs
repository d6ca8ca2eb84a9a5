// Stand-in for Firebase.Xamarin's realtime database client (Firebase.Xamarin.Database), which
// NuGet does not serve here. Only the members the app calls: a client of the realtime
// database REST API, GET, PUT and POST on <base><path>.json with its query parameters.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Firebase.Xamarin.Database
{
    public class FirebaseObject<T>
    {
        public FirebaseObject(string key, T obj)
        {
            Key = key;
            Object = obj;
        }

        public string Key { get; }
        public T Object { get; }
    }

    public class FirebaseClient
    {
        public FirebaseClient(string baseUrl)
        {
            BaseUrl = baseUrl.EndsWith("/") ? baseUrl : baseUrl + "/";
        }

        public string BaseUrl { get; }

        public FirebaseQuery Child(string name) => new FirebaseQuery(BaseUrl + name, new List<string>());
    }

    public class FirebaseQuery
    {
        static readonly HttpClient http = new HttpClient();
        readonly string url;
        readonly List<string> parameters;

        internal FirebaseQuery(string url, List<string> parameters)
        {
            this.url = url;
            this.parameters = parameters;
        }

        /// <summary>A missing name has no path: it would address this node itself.</summary>
        public FirebaseQuery Child(string name) =>
            new FirebaseQuery(url + "/" + (name ?? throw new ArgumentNullException(nameof(name))), parameters);

        internal FirebaseQuery With(string name, string value) =>
            new FirebaseQuery(url, parameters.Concat(new[] { name + "=" + Uri.EscapeDataString(value) }).ToList());

        string Address => url + ".json" + (parameters.Count > 0 ? "?" + string.Join("&", parameters) : "");

        async Task<string> SendAsync(HttpMethod method, object body)
        {
            var request = new HttpRequestMessage(method, Address);
            if (body != null)
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            var response = await http.SendAsync(request).ConfigureAwait(false);
            var text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
                throw new HttpRequestException($"{method} {url}: {(int)response.StatusCode} {text}");
            return text;
        }

        public async Task<IReadOnlyCollection<FirebaseObject<T>>> OnceAsync<T>()
        {
            var children = JsonConvert.DeserializeObject<JToken>(await SendAsync(HttpMethod.Get, null)) as JObject;
            return children == null
                ? new List<FirebaseObject<T>>()
                : children.Properties().Select(p => new FirebaseObject<T>(p.Name, p.Value.ToObject<T>())).ToList();
        }

        public Task PutAsync<T>(T obj) => SendAsync(HttpMethod.Put, obj);

        /// <summary>The new child's key always comes from the server's answer.</summary>
        public async Task<FirebaseObject<T>> PostAsync<T>(T obj, bool generateKeyOffline)
        {
            // This stub ignores generateKeyOffline. In the library, true makes the key on the
            // device and writes with PUT, so the key is known before the server answers.
            var name = (string)JObject.Parse(await SendAsync(HttpMethod.Post, obj))["name"];
            return new FirebaseObject<T>(name, obj);
        }
    }
}

namespace Firebase.Xamarin.Database.Query
{
    public static class QueryExtensions
    {
        static string Quoted(string value) => JsonConvert.ToString(value);

        public static FirebaseQuery OrderByKey(this FirebaseQuery query) => query.With("orderBy", Quoted("$key"));
        public static FirebaseQuery OrderBy(this FirebaseQuery query, string child) => query.With("orderBy", Quoted(child));
        public static FirebaseQuery StartAt(this FirebaseQuery query, string value) => query.With("startAt", Quoted(value));
        public static FirebaseQuery EndAt(this FirebaseQuery query, string value) => query.With("endAt", Quoted(value));
        public static FirebaseQuery LimitToFirst(this FirebaseQuery query, int count) => query.With("limitToFirst", count.ToString());
        public static FirebaseQuery WithAuth(this FirebaseQuery query, string token) => query.With("auth", token);
    }
}
