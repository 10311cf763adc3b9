/*
 * Captures a 512x512 render from the assigned camera, writes it as a timestamped PNG under the
 * app's persistent data folder, and shares it with fixed text. A request only raises a flag, and
 * the capture runs in the next LateUpdate. After the capture it fires ShareImageTaken and
 * schedules an achievement unlock ten seconds later.
 */
using UnityEngine;
using System.IO;
using TapjoyUnity;

public class ShareGameplay : MonoBehaviour {

	public static ShareGameplay Instance;	

    public enum SHARE_TYPE
    {
        SCORE,
        NEW_CHARACTER
    }

    int resWidth = 512; 
    int resHeight = 512;

	void Awake()
	{
		if (Instance == null) {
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

        // The timestamp has one-second resolution, so two shots taken in the same second write to
        // the same file.
        return string.Format("{0}/screen_{1}.png",
                             screenshotFromPath,
                             System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
    }

    
    private bool takeHiResShot = false;

    public Camera MyCamera;

    void TakeHiResShot()
    {
        takeHiResShot = true;
    }

    public void TakeScoreShareShot(string score, int stars)
    {
        TakeHiResShot();
    }

	void LateUpdate() {
		// The flag is cleared only after the file is written, so one request yields one capture.
		if (takeHiResShot) {
			RenderTexture rt = new RenderTexture (resWidth, resHeight, 24);
			// The camera renders into the render texture, which is made active so that ReadPixels
			// copies the square into the texture. Both settings are reset afterwards so the camera
			// draws to the screen again.
			MyCamera.targetTexture = rt;
			Texture2D screenShot = new Texture2D (resWidth, resHeight, TextureFormat.RGB24, false);
			MyCamera.Render ();
			RenderTexture.active = rt;
			screenShot.ReadPixels (new Rect (0, 0, resWidth, resHeight), 0, 0);
			MyCamera.targetTexture = null;
			RenderTexture.active = null;
			Destroy (rt);
			byte[] bytes = screenShot.EncodeToPNG ();
			Destroy (screenShot);
			string filename = ScreenShotName ();
			System.IO.File.WriteAllBytes (filename, bytes);
			Debug.Log (string.Format ("Took screenshot to: {0}", filename));
			takeHiResShot = false;

            EventManager.TriggerEvent("ShareImageTaken", new GameEventArg());            

            CoreServices.Instance.Share.ShareScreenshotWithText("Pixel Dodgers! http://game-site.example/play/", filename);
			Tapjoy.TrackEvent("share", "share_click", "GAMEPLAY", null, 0);

            // ShowAchievement is invoked by its name ten seconds after the share.
            Invoke("ShowAchievement", 10);
        }
	}

    void ShowAchievement()
    {
        PlayServices.Instance.UnlockAchievement(Achievements.Documentalist);
    }
}
