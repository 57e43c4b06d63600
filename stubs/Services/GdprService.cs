// Stand-in for the studio's GDPR web service: compliancy check, privacy and terms versions, consent, data and delete requests.
using System.Text.Json;

namespace Services;

public static class GdprService
{
    public static void Map(WebApplication app)
    {
        app.MapGet("/v1", (HttpContext c) => Keyed(c, () => Ok(new { gdpr_compliant = Store.GdprCompliant })));
        app.MapGet("/v1/privacy", (HttpContext c) => Keyed(c, () => Document(c, Store.PrivacyHash, Store.PrivacyText)));
        app.MapGet("/v1/terms", (HttpContext c) => Keyed(c, () => Document(c, Store.TermsHash, Store.TermsText)));
        app.MapPost("/v1/consent", Task<IResult> (HttpContext c) => KeyedBody(c, r =>
        {
            if (string.IsNullOrEmpty(r.advertising_id)) return Bad("advertising_id missing");
            Store.Consents[r.advertising_id] = r;
            c.Items["note"] = $"consent {r.advertising_id} activities={r.activities}";
            return Ok(new { r.advertising_id, r.version, activities = r.activities ?? "" });
        }));
        app.MapPost("/v1/info", Task<IResult> (HttpContext c) => KeyedBody(c, r => Info(c, r, Store.DataRequests, "data request")));
        app.MapDelete("/v1/info", Task<IResult> (HttpContext c) => KeyedBody(c, r =>
        {
            var result = Info(c, r, Store.DeleteRequests, "delete request");
            if (!string.IsNullOrWhiteSpace(r.email) && r.advertising_id != null) Store.Consents.TryRemove(r.advertising_id, out _);
            return result;
        }));
    }

    static IResult Ok(object data) => ServicesHost.Json(new { status = 1000, data });

    static IResult Bad(string message) => ServicesHost.Json(new { status = 1400, message }, 400);

    static IResult Document(HttpContext c, string hash, string content) => Ok(new { is_modified = c.Request.Query["version"] != hash, hash, content });

    static IResult Info(HttpContext c, GdprRequest r, System.Collections.Concurrent.ConcurrentQueue<GdprRequest> queue, string what)
    {
        if (string.IsNullOrWhiteSpace(r.email)) return Bad("email missing");
        queue.Enqueue(r);
        c.Items["note"] = $"{what} {r.email}";
        return Ok(new { r.email, r.advertising_id });
    }

    static IResult Keyed(HttpContext c, Func<IResult> answer) =>
        c.Request.Query["api_key"] == Store.GdprApiKey ? answer() : ServicesHost.Json(new { status = 1401, message = "invalid api_key" }, 401);

    static async Task<IResult> KeyedBody(HttpContext c, Func<GdprRequest, IResult> answer)
    {
        if (c.Request.Query["api_key"] != Store.GdprApiKey) return Keyed(c, null);
        try
        {
            var r = JsonSerializer.Deserialize<GdprRequest>(await ServicesHost.Body(c.Request));
            return r == null ? Bad("no body") : answer(r);
        }
        catch (JsonException)
        {
            return Bad("body is not a GDPR request");
        }
    }
}
