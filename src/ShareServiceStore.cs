/*
 * Captures the new-character view for sharing. A capture request raises a flag, and the next
 * LateUpdate renders the camera into a 600x600 texture, shows it as the Photo sprite, and writes
 * it as a timestamped PNG whose path is kept. ShareScreenshotNewCharacter shares that last written
 * file with fixed text, fires an event and schedules an achievement unlock ten seconds later.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;
using TapjoyUnity;

public class ShareServiceStore : MonoBehaviour
{

    public static ShareServiceStore Instance;

    int resWidth = 600;
    int resHeight = 600;    

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    string ScreenShotName()
    {
        string screenshotFromPath = Application.persistentDataPath + "/share";
        if (!Directory.Exists(screenshotFromPath))
        {
            Directory.CreateDirectory(screenshotFromPath);
        }

        return string.Format("{0}/newchar_{1}.png",
                             screenshotFromPath,
                             System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
    }


    private bool takeHiResShot = false;

    public Camera MyCamera;

    void TakeHiResShot()
    {
        takeHiResShot = true;
    }

    public void TakeNewCharacterShot(string score, int stars)
    {
        TakeHiResShot();
    }

    public Texture2D SavedScreenshot;
    public Image Photo;
    string lastFilenamePath;

    /// <summary>
    /// Shares the path set by the latest capture, so a capture must have written a file before this
    /// call.
    /// </summary>
    public void ShareScreenshotNewCharacter()
    {
        EventManager.TriggerEvent("NewCharacterScreenShared", new GameEventArg());
        CoreServices.Instance.Share.ShareScreenshotWithText("Pixel Dodgers! http://game-site.example/play/", lastFilenamePath);
        Tapjoy.TrackEvent("share", "share_click", "STORE_NEW_CHARACTER", null, 0);
        Invoke("ShowAchievement", 10);
    }

    // Use this for initialization
    void Start()
    {

    }

    void LateUpdate()
    {
        if (takeHiResShot)
        {
            RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
            MyCamera.targetTexture = rt;
            Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
            MyCamera.Render();
            RenderTexture.active = rt;
            screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);

            screenShot.Apply();
            // The previous texture is destroyed once the new one takes its place.
            if (SavedScreenshot != null)
            {
                Destroy(SavedScreenshot);
            }
            SavedScreenshot = screenShot;
            SaveScreenshot();

            MyCamera.targetTexture = null;
            RenderTexture.active = null;
            Destroy(rt);
            // The PNG is encoded from the same texture that SavedScreenshot now holds, after the
            // render target has been released.
            byte[] bytes = screenShot.EncodeToPNG();
            lastFilenamePath = ScreenShotName();
            System.IO.File.WriteAllBytes(lastFilenamePath, bytes);
            Debug.Log(string.Format("Took screenshot to: {0}", lastFilenamePath));
            takeHiResShot = false;
        }
    }

    void SaveScreenshot()
    {
        if (SavedScreenshot != null)
        {
            // If Sprite.Create throws, the error is ignored and this capture does not assign
            // Photo.sprite.
            try
            {
                Photo.sprite = Sprite.Create(SavedScreenshot, new Rect(0, 0, SavedScreenshot.width, SavedScreenshot.height), new Vector2(0.5f, 0.5f));
            }
            catch(System.Exception)
            {
            }
        }    
    }

    void ShowAchievement()
    {
        PlayServices.Instance.UnlockAchievement(Achievements.Documentalist);
    }
}
