// Stand-in for IxmeZa's account/subscription API (a sign-in service that can't be had here).
// It keeps accounts in memory, starting from seed.json, and answers the endpoints that the Core's services call,
// in the shapes they read. The server list and the latest version come from data.json.
// Run: dotnet run --project stubs/ApiServer -- --urls http://127.0.0.1:5080
using System.Collections.Concurrent;
using System.Net.Mail;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace IxmeZa.Stubs.ApiServer;

public class Account
{
    public string Id { get; set; } = Guid.NewGuid().ToString("N")[..8];
    public string Email { get; set; }
    public string Password { get; set; }
    public long VipExpiredAt { get; set; }
}

public static class ApiServerApp
{
    public static void Main(string[] args) => Start(args).WaitForShutdown();

    /// <summary>
    ///     Starts the stand-in; its address is in the answer's Urls.
    /// </summary>
    public static WebApplication Start(string[] args)
    {
        var builder = WebApplication.CreateSlimBuilder(args);
        builder.Logging.ClearProviders();
        var app = builder.Build();

        var dataDir = AppContext.BaseDirectory;
        var data = JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, "data.json")))!;
        var accounts = JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, "seed.json")))!["accounts"]!.AsArray()
            .Select(a => new Account { Email = (string)a!["email"], Password = (string)a["password"] })
            .ToList();
        var sessions = new ConcurrentDictionary<string, Account>();

        long Now() => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        IResult Answer(object payload, int statusCode = 200) => Results.Json(payload, statusCode: statusCode);
        IResult Ok(object payload, string message = "") => Answer(new { status = "ok", message, data = payload, timestamp = Now() });
        IResult Fail(string message, int statusCode = 200, object payload = null) => Answer(new { status = "fail", message, data = payload, timestamp = Now() }, statusCode);
        // the app sends the production Host header, so links are built on the address it reached
        string BaseUrl(HttpRequest request) => $"{request.Scheme}://{request.HttpContext.Connection.LocalIpAddress}:{request.HttpContext.Connection.LocalPort}";
        Account BySession(string token) => token != null && sessions.TryGetValue(token, out var account) ? account : null;
        async Task<IFormCollection> Form(HttpRequest request) => request.HasFormContentType ? await request.ReadFormAsync() : FormCollection.Empty;

        object Profile(Account account) => new { user_id = account.Id, email = account.Email, vip_expired_at = account.VipExpiredAt };
        object Subscription() => new { servers = data["servers"] };
        object SignIn(Account account)
        {
            var accessToken = Guid.NewGuid().ToString("N");
            var externalToken = Guid.NewGuid().ToString("N");
            sessions[accessToken] = account;
            sessions[externalToken] = account;
            return new
            {
                email = account.Email, auth_data = accessToken, external_id = account.Id, external_token = externalToken,
                profile = Profile(account), subscribe = Subscription()
            };
        }

        app.MapGet("/health", () => Ok(true));

        app.MapPost("/login", async (HttpRequest request) =>
        {
            var form = await Form(request);
            string username = form["username"], password = form["password"];
            var account = accounts.FirstOrDefault(a => a.Email == username || a.Id == username);
            return account is null || account.Password != password
                ? Fail("The e-mail or the password is wrong.", 401)
                : Ok(SignIn(account), "MessageUserIsLoggedInSuccess_Text");
        });

        app.MapPost("/register", async (HttpRequest request) =>
        {
            var form = await Form(request);
            string password = form["password"];
            if (string.IsNullOrEmpty(password) || password.Length < 6 || password.Contains(' '))
            {
                return Fail("The given data was invalid.", 422, new { password = new[] { "The password must be at least 6 characters, without spaces." } });
            }
            var account = new Account { Password = password };
            accounts.Add(account);
            return Ok(SignIn(account), "MessageUserRegisterSuccess_Text");
        });

        app.MapPost("/verify-email", async (HttpRequest request) =>
        {
            var form = await Form(request);
            var account = BySession(form["token"]);
            if (account is null)
            {
                return Fail("MessageUserIsNotAuthenticated_Text", 401);
            }
            if (!MailAddress.TryCreate(form["email"], out var address) || !address.Host.Contains('.'))
            {
                return Fail("The given data was invalid.", 422, new { email = new[] { "The email must be a valid email address." } });
            }
            account.Email = address.Address;
            return Ok(true, "MessageSendEmailSuccess_Text");
        });

        app.MapPost("/logout", async (HttpRequest request) =>
        {
            var form = await Form(request);
            var account = BySession(form["token"]);
            if (account is null)
            {
                return Fail("MessageUserIsNotAuthenticated_Text", 200, false);
            }
            foreach (var session in sessions.Where(s => s.Value == account))
            {
                sessions.TryRemove(session.Key, out _);
            }
            return Ok(true, "MessageUserIsLoggedOutSuccess_Text");
        });

        app.MapGet("/check-session-2", (string token) =>
            BySession(token) is null ? Fail("MessageUserIsNotAuthenticated_Text", 200, false) : Ok(true));

        app.MapPost("/check-version", (HttpRequest request) =>
        {
            var latest = data["latest_version"]!;
            return Ok(new { version = (string)latest["version"], download_url = BaseUrl(request) + (string)latest["download_url"], force_update = (bool)latest["force_update"]! });
        });

        app.MapPost("/get-purchase-url", async (HttpRequest request) =>
        {
            var account = BySession((await Form(request))["token"]);
            return account is null ? Fail("MessageUserIsNotAuthenticated_Text", 401) : Ok($"{BaseUrl(request)}/purchase?user={account.Id}");
        });

        app.MapPost("/profile-2", (HttpRequest request) =>
            BySession(request.Headers.Authorization) is null ? Fail("MessageUserIsNotAuthenticated_Text", 401) : Ok(Subscription()));

        app.MapPost("/get-user-info", (HttpRequest request) =>
            BySession(request.Headers.Authorization) is null ? Fail("MessageUserIsNotAuthenticated_Text", 401, false) : Ok(true));

        app.MapPost("/get-subscription", (HttpRequest request) =>
        {
            var account = BySession(request.Headers.Authorization);
            return account is null ? Fail("MessageUserIsNotAuthenticated_Text", 401) : Ok(Profile(account));
        });

        // For tests only: gives an account VIP time, as a purchase would.
        app.MapPost("/test/grant-vip", async (HttpRequest request) =>
        {
            var form = await Form(request);
            var account = accounts.FirstOrDefault(a => a.Email == form["email"]);
            if (account is null)
            {
                return Fail("No such account.", 404);
            }
            account.VipExpiredAt = Now() + long.Parse(form["seconds"]!);
            return Ok(Profile(account));
        });

        // A file of the requested size (default 4 MiB), for the update download and the speed test.
        app.MapGet("/files/{name}", (string name, int? bytes) =>
            Results.File(new byte[bytes ?? 4 * 1024 * 1024], "application/octet-stream", name));

        app.Start();
        return app;
    }
}
