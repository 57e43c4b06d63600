// Stand-in for the studio's cross-promotion web service: encrypted ad requests answered FILL/NO_FILL, campaign images, click actions.
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace Services;

public static class CrossPromotionService
{
    public static void Map(WebApplication app)
    {
        app.MapPost("/api/v1/ad", Task<IResult> (HttpContext c) => Handle(c, action =>
        {
            Store.AdRequests.Enqueue(action.ToJsonString());
            var bundle = (string)action["meta"]?["app_bundle"];
            var campaign = Store.Campaigns.Values.Where(x => x.app == bundle).OrderBy(x => x.id).FirstOrDefault();
            if (campaign == null)
            {
                c.Items["note"] = $"NO_FILL for {bundle}";
                return new JsonObject { ["status"] = "NO_FILL" };
            }
            var reqId = Guid.NewGuid().ToString("N");
            Store.Fills[reqId] = campaign.id;
            c.Items["note"] = $"FILL {campaign.id} for {bundle} req_id={reqId}";
            return new JsonObject
            {
                ["status"] = "FILL",
                ["req_id"] = reqId,
                ["campaign"] = new JsonObject { ["id"] = campaign.id, ["version"] = campaign.version, ["image_url"] = $"https://crosspromo.example/images/{campaign.id}.png" },
                ["strategy"] = new JsonObject { ["id"] = "s1", ["version"] = "1" },
                ["project"] = new JsonObject { ["store_url"] = campaign.store_url },
            };
        }));
        app.MapPost("/api/v1/action", Task<IResult> (HttpContext c) => Handle(c, action =>
        {
            var data = action["data"];
            var a = new CrossAction((string)action["type"], (string)data?["req_id"], (string)data?["campaign"]?["id"], action.ToJsonString());
            Store.Actions.Enqueue(a);
            c.Items["note"] = $"{a.type} req_id={a.req_id} campaign={a.campaign_id}";
            return new JsonObject { ["status"] = "OK" };
        }));
        app.MapGet("/images/{name}", (string name) =>
            Store.Campaigns.TryGetValue(Path.GetFileNameWithoutExtension(name), out var campaign) ? Results.Bytes(campaign.png, "image/png") : Results.NotFound());
    }

    static async Task<IResult> Handle(HttpContext c, Func<JsonObject, JsonObject> answer)
    {
        if (c.Request.Query["api_key"] != Store.CrossApiKey) return ServicesHost.Json(new { status = "ERROR", message = "invalid api_key" }, 401);
        JsonObject action;
        try
        {
            action = JsonNode.Parse(Decrypt((string)JsonNode.Parse(await ServicesHost.Body(c.Request))["data"], Store.CrossApiSecret)).AsObject();
        }
        catch (Exception e) when (e is FormatException or CryptographicException or System.Text.Json.JsonException or InvalidOperationException or ArgumentException or NullReferenceException)
        {
            return ServicesHost.Json(new { status = "ERROR", message = "undecryptable data" }, 400);
        }
        return ServicesHost.Json(new { data = Encrypt(answer(action).ToJsonString(), Store.CrossApiSecret) });
    }

    public static string Encrypt(string text, string key)
    {
        using var aes = Aes.Create();
        aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
        return Convert.ToBase64String([.. aes.IV, .. aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV)]);
    }

    public static string Decrypt(string data, string key)
    {
        var bytes = Convert.FromBase64String(data);
        using var aes = Aes.Create();
        aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(key));
        return Encoding.UTF8.GetString(aes.DecryptCbc(bytes.AsSpan(16), bytes.AsSpan(0, 16)));
    }

    public static byte[] Png(int width, int height, byte r, byte g, byte b)
    {
        var raw = new MemoryStream();
        using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            for (int y = 0; y < height; y++)
            {
                z.WriteByte(0);
                for (int x = 0; x < width; x++) z.Write([r, g, b]);
            }
        var png = new MemoryStream();
        png.Write([137, 80, 78, 71, 13, 10, 26, 10]);
        Chunk(png, "IHDR", [.. BigEndian(width), .. BigEndian(height), 8, 2, 0, 0, 0]);
        Chunk(png, "IDAT", raw.ToArray());
        Chunk(png, "IEND", []);
        return png.ToArray();
    }

    static byte[] BigEndian(int v) => [(byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v];

    static void Chunk(Stream s, string type, byte[] data)
    {
        byte[] body = [.. Encoding.ASCII.GetBytes(type), .. data];
        uint crc = 0xFFFFFFFF;
        foreach (var x in body)
        {
            crc ^= x;
            for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
        }
        s.Write(BigEndian(data.Length));
        s.Write(body);
        s.Write(BigEndian((int)~crc));
    }
}
