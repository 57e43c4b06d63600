// Stand-in for the studio's GDPR and cross-promotion web services: one loopback host serving both, with their in-memory store.
using System.Collections.Concurrent;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace Services;

public static class Program
{
    public static void Main(string[] args)
    {
        var app = ServicesHost.Start(args.Length > 0 ? int.Parse(args[0]) : 5180);
        Console.WriteLine("[Services] listening on " + string.Join(", ", app.Urls));
        app.WaitForShutdown();
    }
}

public static class ServicesHost
{
    public static WebApplication Start(int port)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port));
        var app = builder.Build();
        app.Use(async (ctx, next) =>
        {
            await next();
            Console.WriteLine($"[Services] {ctx.Request.Method} {ctx.Request.Path}{ctx.Request.QueryString} -> {ctx.Response.StatusCode} {ctx.Items["note"]}".TrimEnd());
        });
        GdprService.Map(app);
        CrossPromotionService.Map(app);
        app.Start();
        return app;
    }

    public static IResult Json(object value, int status = 200) =>
        Results.Text(JsonSerializer.Serialize(value), "application/json", Encoding.UTF8, status);

    public static async Task<string> Body(HttpRequest request) => await new StreamReader(request.Body).ReadToEndAsync();
}

public record GdprRequest(string advertising_id, string platform, string version, string email, string activities);

public record Campaign(string id, string version, string app, string store_url, byte[] png);

public record CrossAction(string type, string req_id, string campaign_id, string json);

public static class Store
{
    public static string GdprApiKey = "gdpr-test-key";
    public const string CrossApiKey = "0123456789abcdef0123456789abcdef";
    public const string CrossApiSecret = "fedcba9876543210fedcba9876543210";
    public static bool GdprCompliant = true;
    public static string PrivacyText = "Privacy Policy v1: we keep your advertising id and your consent choice.";
    public static string TermsText = "Terms of Use v1: play fair and have fun.";
    public static string PrivacyHash => Hash(PrivacyText);
    public static string TermsHash => Hash(TermsText);
    public static readonly ConcurrentDictionary<string, GdprRequest> Consents = new();
    public static readonly ConcurrentQueue<GdprRequest> DataRequests = new();
    public static readonly ConcurrentQueue<GdprRequest> DeleteRequests = new();
    public static readonly ConcurrentDictionary<string, Campaign> Campaigns = new()
    {
        ["c1"] = new("c1", "1", "com.dalravo.dotzio", "market://details?id=com.dalravo.othergame", CrossPromotionService.Png(8, 8, 255, 140, 0)),
        ["c2"] = new("c2", "1", "com.dalravo.othergame", "market://details?id=com.dalravo.dotzio", CrossPromotionService.Png(8, 8, 0, 120, 255)),
    };
    public static readonly ConcurrentQueue<string> AdRequests = new();
    public static readonly ConcurrentDictionary<string, string> Fills = new();
    public static readonly ConcurrentQueue<CrossAction> Actions = new();

    public static string Hash(string text) => Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(text)));
}
