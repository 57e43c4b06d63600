/*
 * Grabs the screen into textures at the end of a frame, either the full screen or a centred square
 * with an icon blended onto it. Awake registers a static instance and scales the padding and the
 * icon by the ratio of screen width to the canvas scaler's reference width. It then caches the
 * icon's pixels as a grid indexed by column and row, which the square capture blends in. Each
 * capture destroys the texture left by the previous capture of the same kind and builds a new one,
 * so the matching property is replaced on every call. Static helpers resize textures, one by
 * rendering through a render texture and one by bilinear sampling on the CPU.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CaptureScreenshot : MonoBehaviour
{
    public static CaptureScreenshot instance;

    public Texture2D ScreenshotWithLogoTexture
    {
        get
        {
            return screenshotWithLogoTexture;
        }
    }

    public Texture2D ScreenshotTexture
    {
        get
        {
            return screenshotTexture;
        }
    }

    public CanvasScaler cs;

    public Texture2D iconTexture;

    public int paddingX;

    public int paddingY;

    private Texture2D screenshotWithLogoTexture;

    private Texture2D screenshotTexture;

    private Color[][] iconPixels;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        // Integer screen width divided by a float gives a float ratio. For example, a 1080 px wide
        // screen with a 720 reference gives 1.5, so a paddingX of 20 becomes 30.
        float widthRatio = Screen.width / cs.referenceResolution.x;

        paddingX = (int)(paddingX * widthRatio);
        paddingY = (int)(paddingY * widthRatio);

        int iconTextureWidth = iconTexture.width;
        int iconTextureHeight = iconTexture.height;

        // At exactly the reference width the icon texture is kept as assigned and is not
        // resampled.
        if (widthRatio != 1)
        {
            iconTexture = ScaleTexture(iconTexture, (int)(iconTextureWidth * widthRatio), (int)(iconTextureHeight * widthRatio));
        }

        Color[] pixels = iconTexture.GetPixels();

        // GetPixels returns rows from the bottom left, so index i + j * width is column i, row j.
        // With a width of 4, pixel (1,2) is index 9.
        iconPixels = new Color[iconTexture.width][];

        for (int i = 0; i < iconTexture.width; i++)
        {
            iconPixels[i] = new Color[iconTexture.height];

            for (int j = 0; j < iconTexture.height; j++)
            {
                iconPixels[i][j] = pixels[i + (j * iconTexture.width)];
            }
        }
    }

    public void TakeScreenshotWithLogo()
    {
        StartCoroutine(TakeScreenshotWithLogoCoroutine());
    }

    public IEnumerator TakeScreenshotWithLogoCoroutine()
    {
        if (screenshotWithLogoTexture != null)
        {
            Destroy(screenshotWithLogoTexture);
        }

        // ReadPixels copies from the current render target, and waiting for the end of the frame
        // means the frame has finished rendering first.
        yield return new WaitForEndOfFrame();

        // The capture is a square whose side equals the screen height, offset to centre it
        // horizontally. A 1920x1080 screen gives a 1080 square starting at x = 420.
        int width = Screen.height;
        int height = Screen.height;
        int gap = (Screen.width - width) / 2;

        screenshotWithLogoTexture = new Texture2D(width, height, TextureFormat.RGB24, false);
        screenshotWithLogoTexture.ReadPixels(new Rect(gap, 0, width, height), 0, 0);

        // Lerp moves each captured pixel toward the icon pixel by the icon's alpha. Alpha 0 keeps
        // the screenshot, 1 replaces it and 0.5 averages the two. The icon's bottom-left corner
        // lands at (paddingX, paddingY).
        for (int i = 0; i < iconPixels.Length; i++)
        {
            for (int j = 0; j < iconPixels[i].Length; j++)
            {
                screenshotWithLogoTexture.SetPixel(paddingX + i, paddingY + j, Color.Lerp(screenshotWithLogoTexture.GetPixel(paddingX + i, paddingY + j),
                    iconPixels[i][j], iconPixels[i][j].a));
            }
        }

        // Apply uploads the SetPixel changes. Without it the blended icon exists only in the CPU
        // copy.
        screenshotWithLogoTexture.Apply();
    }

    public void TakeScreenshot()
    {
        StartCoroutine(TakeScreenshotCoroutine());
    }

    public IEnumerator TakeScreenshotCoroutine()
    {
        if (screenshotTexture != null)
        {
            Destroy(screenshotTexture);
        }

        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;

        screenshotTexture = new Texture2D(width, height, TextureFormat.RGB24, false);
        screenshotTexture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        screenshotTexture.Apply();
    }

    /// <summary>
    /// Draws src into a new render target through GPUScale and reads it back into a mipmapped
    /// ARGB32 texture. Apply(true) rebuilds the mip levels.
    /// </summary>
    public static Texture2D ScaledTexture(Texture2D src, int width, int height, FilterMode mode = FilterMode.Trilinear)
    {
        Rect texR = new Rect(0, 0, width, height);
        GPUScale(src, width, height, mode);

        //Get rendered data back to a new texture
        Texture2D result = new Texture2D(width, height, TextureFormat.ARGB32, true);
        result.Resize(width, height);
        result.ReadPixels(texR, 0, 0, true);
        result.Apply(true);
        return result;
    }

    static void GPUScale(Texture2D src, int width, int height, FilterMode fmode)
    {
        //We need the source texture in VRAM because we render with it
        src.filterMode = fmode;
        // Uploading with mipmaps gives trilinear filtering the levels it samples from.
        src.Apply(true);

        //Using RTT for best quality and performance. Thanks, Unity 5
        RenderTexture rtt = new RenderTexture(width, height, 32);

        //Set the RTT in order to render to it
        Graphics.SetRenderTarget(rtt);

        //Setup 2D matrix in range 0..1, so nobody needs to care about sized
        GL.LoadPixelMatrix(0, 1, 1, 0);

        //Then clear & draw the texture to fill the entire RTT.
        GL.Clear(true, true, new Color(0, 0, 0, 0));
        Graphics.DrawTexture(new Rect(0, 0, 1, 1), src);
    }

    /// <summary>
    /// Builds the result on the CPU by bilinearly sampling source once per destination pixel. incX
    /// reduces to 1 / targetWidth. With a targetWidth of 64, pixel 130 is column 2, row 2, sampled
    /// at u = 2/64.
    /// </summary>
    Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
    {
        Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, true);
        Color[] rpixels = result.GetPixels(0);

        float incX = ((1.0f / source.width) * ((float)source.width / targetWidth));
        float incY = ((1.0f / source.height) * ((float)source.height / targetHeight));

        for (int px = 0; px < rpixels.Length; px++)
        {
            rpixels[px] = source.GetPixelBilinear(incX * ((float)px % targetWidth), incY * Mathf.Floor(px / targetWidth));
        }

        result.SetPixels(rpixels, 0);
        result.Apply();
        return result;
    }
}
