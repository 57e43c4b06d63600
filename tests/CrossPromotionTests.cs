using System;
using System.Linq;
using DalraVo.TransportLayer;
using DalraVo.TransportLayer.Production;
using Services;
using UnityEngine;
using Xunit;

public class CrossPromotionTests
{
    /// <summary>
    /// The PlayerPrefs key the tests expect the ad image under, both when the manager writes it and
    /// when a test plants its own image there.
    /// </summary>
    const string CacheKey = "c1-c1-1";

    // A manager in the running scene, its coroutines on the TransportLayer object.
    static CrossPromotionManager Manager(string key = Store.CrossApiKey, string secret = Store.CrossApiSecret)
    {
        // Each call makes a fresh config, so a test can give one bad key or secret and keep the
        // other valid.
        var config = ScriptableObject.CreateInstance<CrossPromotionConfig>();
        config.API_KEY = key;
        config.API_SECRET = secret;
        var manager = new CrossPromotionManager();
        manager.Initialize(TransportLayer.Instance, config);
        return manager;
    }

    /// <summary>
    /// Reads only the corner pixel; the images used here are filled with one colour, so that pixel
    /// stands for the whole image.
    /// </summary>
    static Color32 Pixel(Texture2D texture)
    {
        return texture.GetPixel(0, 0);
    }

    [Fact]
    public void AdArrivesAsTextureIsCachedAndItsClickOpensTheStore()
    {
        TestGame.NewScene(TestGame.Returning());
        CrossPromotionManager manager = Manager();
        Texture2D loaded = null;
        // The handler keeps the latest texture passed, so after the second request loaded holds
        // the cached image, not the first one.
        manager.OnCrossPromotionLoaded += t => loaded = t;

        manager.RequestAd(1);
        // The ad arrives after a round trip, so the test polls for up to 2 s instead of checking
        // at once.
        Assert.True(TestGame.WaitFor(manager.IsAdLoaded, 2f));
        Texture2D texture = manager.GetAdTexture();
        Assert.Same(texture, loaded);
        Assert.Equal((8, 8), (texture.width, texture.height));
        // The served image is decoded from PNG, and its size and colour identify which source the
        // texture came from.
        Assert.Equal(new Color32(255, 140, 0, 255), Pixel(texture));
        Assert.True(PlayerPrefs.HasKey(CacheKey));

        // The second time the image comes from the cache: a cached picture of its own shows it.
        var cached = new Texture2D(4, 4);
        // 16 = 4 × 4 pixels. Its size and colour differ from the served 8 × 8 image, so the
        // asserts below show which source won.
        cached.SetPixels(Enumerable.Repeat(Color.green, 16).ToArray());
        // Overwrites the cache entry in the form the manager reads back: a PNG encoded as Base64.
        PlayerPrefs.SetString(CacheKey, Convert.ToBase64String(cached.EncodeToPNG()));
        manager.RequestAd(2);
        Assert.True(TestGame.WaitFor(manager.IsAdLoaded, 2f));
        // A width of 4 rather than 8 proves the second request took the picture from the cache.
        Assert.Equal(4, manager.GetAdTexture().width);
        Assert.Equal(new Color32(0, 255, 0, 255), Pixel(loaded));

        // Snapshot of the recorded actions, so only what the click adds is counted.
        int actions = Store.Actions.Count;
        manager.ShowStorePage(2);
        Assert.True(TestGame.WaitFor(() => Application.LastOpenedURL != null, 2f));
        Assert.Equal("market://details?id=com.dalravo.othergame", Application.LastOpenedURL);
        // Single fails unless the click recorded exactly one action.
        CrossAction click = Store.Actions.Skip(actions).Single();
        Assert.Equal(("CLICK", "c1"), (click.type, click.campaign_id));
        // The click's request id must map back to the fill that served campaign c1, tying the
        // click to that ad.
        Assert.Equal("c1", Store.Fills[click.req_id]);
    }

    [Fact]
    public void NoFillOrARefusedKeyLeavesNoAd()
    {
        int failed = 0;
        TestGame.NewScene(TestGame.Returning());
        // With c1 gone the service has nothing to fill. The removal is asserted, so the test fails
        // loudly if c1 was already missing.
        Assert.True(Store.Campaigns.TryRemove("c1", out Campaign campaign));
        try
        {
            CrossPromotionManager manager = Manager();
            manager.OnCrossPromotionFailed += () => failed++;
            int requests = Store.AdRequests.Count;
            manager.RequestAd(1);
            // First waits until the request has reached the service. The half second after that
            // lets the empty answer be handled.
            Assert.True(TestGame.WaitFor(() => Store.AdRequests.Count > requests, 2f));
            TestGame.Steps("wait:0.5");
            Assert.False(manager.IsAdLoaded());
            Assert.Equal(1, failed);
        }
        finally
        {
            // Puts c1 back even if an assert failed, since every other test expects it.
            Store.Campaigns["c1"] = campaign;
        }

        // This key passes the construction checks, yet the request still ends in a failure event,
        // raising the shared count to 2.
        CrossPromotionManager refused = Manager(key: new string('0', 32));
        refused.OnCrossPromotionFailed += () => failed++;
        refused.RequestAd(1);
        TestGame.Steps("wait:0.5");
        Assert.False(refused.IsAdLoaded());
        Assert.Equal(2, failed);
    }

    [Fact]
    public void AnIPhoneWithNoAdvertisingIdGetsAnAdAndSaysItsPlatform()
    {
        TestGame.NewScene(TestGame.Returning());
        // The device claims to be an iPhone and reports no advertising id. An ad must still load.
        Application.platform = RuntimePlatform.IPhonePlayer;
        Application.AdvertisingIdSupported = false;
        CrossPromotionManager manager = Manager();
        manager.RequestAd(1);
        Assert.True(TestGame.WaitFor(manager.IsAdLoaded, 2f));
        // The last request body is JSON that names the platform.
        Assert.Contains("\"platform\":\"IPhonePlayer\"", Store.AdRequests.Last());
    }

    [Fact]
    public void KeyOrSecretOfTheWrongLengthThrows()
    {
        TestGame.NewScene(TestGame.Returning());
        // The key and secret are checked while the manager is built, and both checks throw a plain
        // Exception with a fixed message.
        Assert.Equal("Crosspromo - Check your api key", Assert.Throws<Exception>(() => Manager(key: Store.CrossApiKey + "0")).Message);
        Assert.Equal("Crosspromo - Check your api secret", Assert.Throws<Exception>(() => Manager(secret: "short")).Message);
        // A null key gives the same message as a key of the wrong length.
        Assert.Equal("Crosspromo - Check your api key", Assert.Throws<Exception>(() => Manager(key: null)).Message);
    }
}
