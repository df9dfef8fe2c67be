/*
 * Takes a screenshot and opens the native share sheet with it and a fixed message, raising an
 * event before each step.
 */
using UnityEngine;

public class SharingManager : MonoBehaviour
{
    private const string SCREENSHOT_FILE = "screenshot.png";
    private const string SHARE_TEXT = "Can you beat my score?";

    public void OnShareButtonTapped()
    {
        EventManager.Instance.TriggerEvent(new GameEventType.ShareButtonTapped());

        ScreenCapture.CaptureScreenshot(SCREENSHOT_FILE);
        // This is where Unity puts a screenshot saved under a relative name on mobile.
        string filePath = Application.persistentDataPath + "/" + SCREENSHOT_FILE;

        EventManager.Instance.TriggerEvent(new GameEventType.ScreenshotTaken());
        NativeShare.Share(filePath, SHARE_TEXT);
    }
}
