/*
 * Captures the screen, can stamp a watermark in the bottom-left corner, and hands the image to the
 * share sheet and to listeners. TakeScreenShot raises OnBeforeScreenCapture and then starts a
 * coroutine. The coroutine waits for the end of the frame, reads the whole screen into a static
 * texture, and then shares it. Awake records the latest instance as the static Instance.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System;
using DarkTonic.MasterAudio;

public class ScreenshotCapture : MonoBehaviour {

    static ScreenshotCapture instance;
    public static ScreenshotCapture Instance { get { return instance; } }

    [SerializeField]
    private Texture2D watermark;

    /// <summary>
    /// Static, so every shot replaces the single shared capture, which is destroyed.
    /// </summary>
    private static Texture2D currentScreen;

    private bool takeHiResShot;

    public static Action OnBeforeScreenCapture;
    public static Action<Texture2D> OnScreenCaptured;

    private void Awake() {
        instance = this;
    }

    public void TakeScreenShot(bool withWatermark = false) {
            
        // Listeners run before the frame is drawn, so changes they make to the UI appear in the
        // capture.
        if (OnBeforeScreenCapture != null) {
            OnBeforeScreenCapture();
        }

        StartCoroutine(TakeScreenShotInFrame(withWatermark));
    }

    IEnumerator TakeScreenShotInFrame(bool withWatermark = false) {
        // The previous capture is released first. RGB24 has no alpha channel, and the last
        // argument makes the texture linear.
        if (currentScreen != null)
            Destroy(currentScreen);
        currentScreen = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false, true);

        // ReadPixels must run after rendering has finished, otherwise it reads an incomplete
        // frame.
        yield return new WaitForEndOfFrame();

        currentScreen.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        // Apply uploads the read pixels to the GPU texture.
        currentScreen.Apply();

        if (withWatermark) {
            AddWatermark(currentScreen, watermark);
        }

        SaveScreen();
    }

    void SaveScreen() {

        Debug.Log("Share - Screen Captured");
		// The same texture goes to the share dialog and to OnScreenCaptured. It stays valid until
		// the next capture destroys it.
		UM_ShareUtility.ShareMedia ("Nice Slice", "My new best score in Nice Slice", currentScreen);

        if (OnScreenCaptured != null) {
            OnScreenCaptured(currentScreen);
        }
    }

    private static void AddWatermark(Texture2D background, Texture2D watermark) {
        if (background == null || watermark == null) {
            return;
        }

        var watermarkPosX = 0;
        var watermarkPosY = 0;
        // The loops stop at the smaller size of the two textures, so a watermark larger than the
        // screen is clipped.
        for (var x = watermarkPosX; x < Mathf.Min(background.width, watermarkPosX + watermark.width); ++x) {
            for (var y = watermarkPosY; y < Mathf.Min(background.height, watermarkPosY + watermark.height); ++y) {
                var bg = background.GetPixel(x, y);
                var wm = watermark.GetPixel(x - watermarkPosX, y - watermarkPosY);
                // Each pixel blends by the watermark's alpha: alpha 0 keeps the screen pixel, 1
                // replaces it, and 0.5 mixes the two halfway.
                var final_color = Color.Lerp(bg, wm, wm.a / 1.0f);
                background.SetPixel(x, y, final_color);
            }
        }

        background.Apply();

        currentScreen = background;
    }

}
