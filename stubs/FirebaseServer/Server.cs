// Stand-in for Firebase, which can't be reached here: the realtime database REST API, email
// sign-in, token refresh and the CallSupportTeam function, served on 127.0.0.1. It loads a JSON
// file (accounts and the database tree) named on its command line and keeps writes in memory.
// Usage: FirebaseServer <database.json> --urls http://127.0.0.1:<port>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace FirebaseServer
{
    public class Server
    {
        readonly object sync = new object();
        readonly JsonArray accounts;
        readonly JsonObject database;
        readonly HashSet<string> idTokens = new HashSet<string>();
        readonly Dictionary<string, JsonObject> refreshTokens = new Dictionary<string, JsonObject>();
        long lastKeyTicks;

        public Server(string databaseFile)
        {
            var file = JsonNode.Parse(File.ReadAllText(databaseFile));
            accounts = file["accounts"].AsArray();
            database = file["database"].AsObject();
        }

        public static void Main(string[] args) => Create(args).Run();

        /// <summary>args: the database file, then ASP.NET's own options such as --urls.</summary>
        public static WebApplication Create(string[] args)
        {
            var server = new Server(args[0]);
            var app = WebApplication.CreateBuilder(args.Skip(1).ToArray()).Build();
            app.MapPost("/v1/accounts:signInWithPassword", server.SignIn);
            app.MapPost("/v1/token", server.Refresh);
            app.MapGet("/CallSupportTeam", server.CallSupportTeam);
            app.Map("/{**path}", server.Database);
            return app;
        }

        static IResult Error(int status, string message) =>
            Results.Json(new { error = new { code = status, message } }, statusCode: status);

        JsonObject IssueTokens(JsonObject account)
        {
            var idToken = Guid.NewGuid().ToString("N");
            var refreshToken = Guid.NewGuid().ToString("N");
            idTokens.Add(idToken);
            refreshTokens[refreshToken] = account;
            // Firebase's ID tokens are signed JWTs that expire after an hour. These are random
            // strings kept in idTokens for as long as the server runs, so expiresIn is only
            // reported, never enforced.
            return new JsonObject { ["idToken"] = idToken, ["refreshToken"] = refreshToken, ["expiresIn"] = "3600" };
        }

        async Task<IResult> SignIn(HttpRequest request)
        {
            var body = JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync());
            lock (sync)
            {
                var account = accounts.Select(a => a.AsObject())
                    .FirstOrDefault(a => (string)a["email"] == (string)body?["email"]);
                if (account == null)
                    return Error(400, "EMAIL_NOT_FOUND");
                if ((string)account["password"] != (string)body["password"])
                    return Error(400, "INVALID_PASSWORD");
                var reply = IssueTokens(account);
                foreach (var field in new[] { "localId", "email", "displayName", "firstName", "lastName", "photoUrl" })
                    reply[field] = account[field]?.DeepClone();
                return Results.Json(reply);
            }
        }

        async Task<IResult> Refresh(HttpRequest request)
        {
            var body = JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync());
            lock (sync)
            {
                var refreshToken = (string)body?["refresh_token"] ?? "";
                if ((string)body?["grant_type"] != "refresh_token" || !refreshTokens.TryGetValue(refreshToken, out var account))
                    return Error(400, "INVALID_REFRESH_TOKEN");
                var idToken = Guid.NewGuid().ToString("N");
                idTokens.Add(idToken);
                return Results.Json(new
                {
                    expires_in = 3600,
                    token_type = "Bearer",
                    refresh_token = refreshToken,
                    id_token = idToken,
                    access_token = idToken,
                    user_id = (string)account["localId"],
                    project_id = "stand-in"
                });
            }
        }

        IResult CallSupportTeam(string issueId, string senderId)
        {
            lock (sync)
            {
                var issue = (database["Issues"] as JsonObject)?
                    .FirstOrDefault(i => i.Key == issueId || (string)i.Value?["IssueId"] == issueId).Value;
                if (issue == null)
                    return Error(404, "Unknown issue " + issueId);
                var devices = (database["Users"] as JsonObject ?? new JsonObject())
                    .Select(u => u.Value)
                    .Where(u => (bool?)u?["IsSupportUser"] == true)
                    .SelectMany(u => u["Devices"] as JsonArray ?? new JsonArray())
                    .Where(d => !string.IsNullOrEmpty((string)d?["Token"]))
                    .ToList();
                // Pushes can't be delivered here: each one is recorded under Notifications.
                var notifications = Child(database, "Notifications", true).AsObject();
                foreach (var device in devices)
                    notifications[NewKey()] = new JsonObject
                    {
                        ["IssueId"] = issueId,
                        ["SenderId"] = senderId,
                        ["Token"] = (string)device["Token"],
                        ["OS"] = (string)device["OS"]
                    };
                return Results.Text($"Support team notified about \"{(string)issue["IssueName"]}\": {devices.Count} support device(s).");
            }
        }

        string NewKey()
        {
            lastKeyTicks = Math.Max(DateTime.UtcNow.Ticks, lastKeyTicks + 1);
            // Keys here are "-" followed by sixteen hex digits of UTC ticks, bumped by one on a
            // tie so they stay unique and ascending. Firebase's own push keys are twenty
            // characters with a random tail.
            return "-" + lastKeyTicks.ToString("x16");
        }

        static JsonNode Child(JsonObject parent, string name, bool create)
        {
            if (parent[name] == null && create)
                parent[name] = new JsonObject();
            return parent[name];
        }

        async Task<IResult> Database(HttpRequest request, string path)
        {
            if (path == null || !path.EndsWith(".json"))
                return Results.NotFound();
            var query = request.Query;
            lock (sync)
            {
                // Every database request here needs a token this server issued in the auth
                // parameter, whereas Firebase decides access by its security rules.
                if (!idTokens.Contains(query["auth"].ToString()))
                    return Error(401, "Permission denied");
            }
            var body = request.Method == "GET" ? null : JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync());
            var names = path[..^".json".Length].Split('/', StringSplitOptions.RemoveEmptyEntries);
            lock (sync)
            {
                JsonNode node = database;
                for (var i = 0; i < names.Length - 1 && node != null; i++)
                    node = Child(node as JsonObject ?? throw new InvalidOperationException(), names[i], request.Method != "GET");
                var parent = node as JsonObject;
                var last = names.LastOrDefault();
                switch (request.Method)
                {
                    case "GET":
                        var found = last == null ? database : parent?[last];
                        return Results.Text((found is JsonObject children ? Filter(children, query) : found)?.ToJsonString() ?? "null", "application/json");
                    case "PUT":
                        parent[last] = body;
                        return Results.Text(body?.ToJsonString() ?? "null", "application/json");
                    case "POST":
                        var key = NewKey();
                        Child(parent, last, true)[key] = body;
                        return Results.Json(new { name = key });
                    // PATCH and DELETE, which Firebase's REST API accepts, answer 405 here.
                    default:
                        return Results.StatusCode(405);
                }
            }
        }

        /// <summary>orderBy ("$key" or a child's field), startAt and endAt (inclusive), limitToFirst.</summary>
        static JsonObject Filter(JsonObject children, IQueryCollection query)
        {
            var orderBy = Parse(query["orderBy"]);
            if (orderBy == null)
                return children.DeepClone().AsObject();
            var field = (string)orderBy;
            Func<KeyValuePair<string, JsonNode>, JsonNode> value = field == "$key"
                ? child => JsonValue.Create(child.Key)
                : child => (child.Value as JsonObject)?[field];
            var startAt = Parse(query["startAt"]);
            var endAt = Parse(query["endAt"]);
            IEnumerable<KeyValuePair<string, JsonNode>> chosen = children
                .Where(child => startAt == null || Compare(value(child), startAt) >= 0)
                .Where(child => endAt == null || Compare(value(child), endAt) <= 0)
                .OrderBy(child => value(child), Comparer<JsonNode>.Create(Compare))
                .ThenBy(child => child.Key, StringComparer.Ordinal);
            if (int.TryParse(query["limitToFirst"], out var limit))
                chosen = chosen.Take(limit);
            return new JsonObject(chosen.Select(child => KeyValuePair.Create(child.Key, child.Value?.DeepClone())));
        }

        static JsonNode Parse(string text) => string.IsNullOrEmpty(text) ? null : JsonNode.Parse(text);

        /// <summary>Nulls first, then numbers, then strings (ordinal), as the database orders them.</summary>
        static int Compare(JsonNode a, JsonNode b)
        {
            // The database sorts false and true before numbers and puts objects after strings.
            // This rank instead lumps booleans and objects in with strings and compares their
            // text.
            int Rank(JsonNode n) => n == null ? 0 : n.GetValueKind() == JsonValueKind.Number ? 1 : 2;
            if (Rank(a) != Rank(b) || a == null)
                return Rank(a).CompareTo(Rank(b));
            return Rank(a) == 1
                ? a.GetValue<double>().CompareTo(b.GetValue<double>())
                : string.CompareOrdinal(a.ToString(), b.ToString());
        }
    }
}
