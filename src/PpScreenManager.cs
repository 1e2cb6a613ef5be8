/*
 * Fits a pixel-perfect camera to the window by using the largest whole multiple of a 384x216 base
 * that fits. When the leftover space is large, it switches to stretch fill and a slightly taller
 * reference height. A second, optional camera follows the same settings. Update watches for
 * fullscreen toggles and size changes and recalculates.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class PpScreenManager : MonoBehaviour {
    public PixelPerfectCamera ppCamera;
    public PixelPerfectCamera ppCamera2;
    public Text debugText;
    public int cameraResolutionX = 0;
    public int cameraResolutionY = 0;
    public int scale = 0;

    private const int BASE_RESOLUTION_X = 384;
    private const int BASE_RESOLUTION_Y = 216;

    private const int MAX_NATIVE_RESOLUTION_X = 3840;
    private const int MAX_NATIVE_RESOLUTION_Y = 2160;

    private const int RESOLUTION_TOLERANCE_X = 40;
    private const int RESOLUTION_TOLERANCE_Y = 20;

    private int resolutionX = 0;
    private int resolutionY = 0;
    private bool isFullscreen = false;
    /// <summary>
    /// Stores the windowed size so that leaving fullscreen can return to it.
    /// </summary>
    private Resolution lastWindowResolution;

    void Awake() {
        resolutionX = Screen.width;
        resolutionY = Screen.height;
        lastWindowResolution.width = resolutionX;
        lastWindowResolution.height = resolutionY;
        isFullscreen = Screen.fullScreen;
        UpdateResolution();
        StartCoroutine(LogInitialResolution());
    }

    System.Collections.IEnumerator LogInitialResolution()
    {
        yield return new WaitForSeconds(2.5f);
        Debug.Log("InitialResolution X: " + resolutionX + " Y: " + resolutionY + " Scale: " + scale + " ppCamera.stretchFill: " + ppCamera.stretchFill);
    }

    void Update() {
        if (isFullscreen != Screen.fullScreen) {
            isFullscreen = Screen.fullScreen;
            // Entering fullscreen saves the current window size and requests 3840x2160. Leaving
            // fullscreen restores the saved size. The size change that follows is then picked up
            // by the check below.
            if (isFullscreen) {
                lastWindowResolution.width = Screen.width;
                lastWindowResolution.height = Screen.height;
                Screen.SetResolution(MAX_NATIVE_RESOLUTION_X, MAX_NATIVE_RESOLUTION_Y, Screen.fullScreen);
            } else {
                Screen.SetResolution(lastWindowResolution.width, lastWindowResolution.height, Screen.fullScreen);
            }
        }
        if (resolutionX != Screen.width || resolutionY != Screen.height) {
            resolutionX = Screen.width;
            resolutionY = Screen.height;
            UpdateResolution();
        }
    }

    void UpdateResolution()
    {
        // The scale is the smaller whole ratio of the screen to the base, and never less than 1.
        // For example, 1920x1080 gives 5 on both axes, so the reference size is 1920x1080.
        scale = Mathf.Max(1, Mathf.Min(resolutionX / BASE_RESOLUTION_X, resolutionY / BASE_RESOLUTION_Y));
        ppCamera.refResolutionX = BASE_RESOLUTION_X * scale;
        ppCamera.refResolutionY = BASE_RESOLUTION_Y * scale;
        ppCamera.assetsPPU = scale;
        // Stretch fill turns on when the leftover width is at least 40 times the scale, or the
        // leftover height is more than 20 times the scale. For example, 2560x1440 gives scale 6
        // with 256 pixels left over in width, which is at least 240, so stretch fill turns on.
        ppCamera.stretchFill = (resolutionX % BASE_RESOLUTION_X >= RESOLUTION_TOLERANCE_X * scale) || (resolutionY % BASE_RESOLUTION_Y > RESOLUTION_TOLERANCE_Y * scale);

        int vStretch = 0;
        float tempXScale = 0;
        float tempYScale = 0;
        int yTrueResolution = 0;
        tempXScale = ((float)resolutionX / BASE_RESOLUTION_X);
        tempYScale = ((float)resolutionY / BASE_RESOLUTION_Y);
        // Works out the height the screen would have at the width's scale. vStretch is the extra
        // height beyond that.
        yTrueResolution = Mathf.FloorToInt(tempXScale * BASE_RESOLUTION_Y);
        vStretch = resolutionY - yTrueResolution;

        cameraResolutionX = ppCamera.refResolutionX;
        // With stretch fill, half of vStretch, capped at 20, is added times the scale, but only
        // when the width ratio is smaller than the height ratio. Without stretch fill, the height
        // remainder, capped at 20, is added unscaled. At 1920x1080 the remainder is 0, so the
        // height stays 1080.
        cameraResolutionY = ppCamera.refResolutionY + (ppCamera.stretchFill
        ? (tempXScale < tempYScale ? (Mathf.Min(RESOLUTION_TOLERANCE_Y, vStretch / 2) * scale) : 0)
        : Mathf.Min(RESOLUTION_TOLERANCE_Y, resolutionY % BASE_RESOLUTION_Y));

        ppCamera.refResolutionY = cameraResolutionY;

        if (ppCamera2 != null)
        {
            // Without stretch fill, the second camera is 50 times the scale wider than the first.
            // It always uses stretch fill.
            ppCamera2.refResolutionX = cameraResolutionX + (ppCamera.stretchFill ? 0 : (50 * scale));
            ppCamera2.refResolutionY = cameraResolutionY;
            ppCamera2.assetsPPU = ppCamera.assetsPPU;
            ppCamera2.stretchFill = true;
        }

        if (debugText != null)
        {
            debugText.text = "resolution X: " + resolutionX +
                            "\nresolution Y: " + resolutionY +
                            "\nScale: " + scale +
                            "\nppCamera.stretchFill: " + ppCamera.stretchFill +
                            "\ntempXScale: " + tempXScale +
                            "\ntempYScale: " + tempYScale +
                            "\nyTrueResolution: " + yTrueResolution +
                            "\nvStretch: " + vStretch;
        }
    }
}
