/*
 * Produces the game-over photo and shares it on request. TakeDeathScreenshot runs as a coroutine:
 * it fills in the score text and star icons, waits a short random delay, plays a flash animation
 * and raises a capture flag. The next LateUpdate renders the camera into a 600x600 texture, keeps
 * it in SavedScreenshot and shows it as the game-over sprite. Sharing later encodes that stored
 * texture to a fixed-name PNG and first asks for Android storage-write permission if it is not
 * already held.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.UI;
using TapjoyUnity;
using Facebook.Unity;
using System.Collections.Generic;
using System;


public class ShareService : MonoBehaviour
{

    public static ShareService Instance;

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

        // The filename is fixed, so each share overwrites the file from the previous share.
        return string.Format("{0}/PixelDodgersShare1.png", screenshotFromPath);
    }


    private bool takeHiResShot = false;

    public Camera MyCamera;

    void TakeHiResShot()
    {
        takeHiResShot = true;
    }

    public Text Scoretext;
    public Transform[] ScoreStars;

    public IEnumerator TakeDeathScreenshot(string score, int stars)
    {
        Scoretext.text = score + "!";

        // Stars are shown by index. With stars = 2 and three icons, icons 0 and 1 turn on and icon
        // 2 turns off. A value at or above the array length turns all of them on.
        for (int i = 0; i < ScoreStars.Length; i++)
        {
            if (i < stars)
            {
                ScoreStars[i].gameObject.SetActive(true);
            }
            else
            {
                ScoreStars[i].gameObject.SetActive(false);
            }
        }

        // The capture starts after a random delay of 0.2 to 0.5 seconds, so the text and star
        // changes above have been in place for at least one frame.
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.2f, 0.5f));

        gameObject.GetComponent<Animator>().SetTrigger("flash");
        TakeHiResShot();
    }

    public Texture2D SavedScreenshot;
    public Image GameoverPhoto;
    public Transform GameoverPhotoDefault;
    private string lastFilenamePath;
 
    /// <summary>
    /// If permission is already held, the share runs at once. Otherwise it runs only from the grant
    /// callback, and a refusal only logs, so nothing is shared.
    /// </summary>
    public void ShareGameplayScreenshot()
    {
        if (UniAndroidPermission.IsPermitted(AndroidPermission.WRITE_EXTERNAL_STORAGE))
        {
            ActualShare();
        }
        else
        {
            UniAndroidPermission.RequestPremission(AndroidPermission.WRITE_EXTERNAL_STORAGE,
                () =>
                {
                    Debug.Log("PERMISSION GRANTED");
                    ActualShare();
                },
                () =>
                {
                    Debug.Log("PERMISSION NOT GRANTED");
                }
            );
        }
    }

    /// <summary>
    /// Needs an earlier capture, because it encodes whatever SavedScreenshot currently holds.
    /// </summary>
    void ActualShare()
    {
        byte[] bytes = SavedScreenshot.EncodeToPNG();
        lastFilenamePath = ScreenShotName();
        System.IO.File.WriteAllBytes(lastFilenamePath, bytes);
        Debug.Log(string.Format("Took screenshot to: {0}", lastFilenamePath));
        EventManager.TriggerEvent("ShareImageTaken", new GameEventArg());
        CoreServices.Instance.Share.Share(string.Empty, lastFilenamePath, string.Empty, "Pixel Dodgers!");
        Tapjoy.TrackEvent("share", "share_click", "GAMEPLAY", null, 0);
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


            // The capture camera is enabled only for this render and disabled again below.
            MyCamera.gameObject.SetActive(true);
            MyCamera.targetTexture = rt;

            Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
            MyCamera.Render();
            RenderTexture.active = rt;
            screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);

            // Apply uploads the pixels that were read, so the texture can back the sprite.
            screenShot.Apply();
            // The previous sprite and texture are destroyed before they are replaced, so repeated
            // captures do not keep the old pair.
            if (SavedScreenshot != null)
            {
                Destroy(GameoverPhoto.sprite);
                Destroy(SavedScreenshot);
            }
            SavedScreenshot = screenShot;
            SaveScreenshot();

            MyCamera.targetTexture = null;
            MyCamera.gameObject.SetActive(false);

            RenderTexture.active = null;
            Destroy(rt);
            takeHiResShot = false;
        }
    }

    /// <summary>
    /// If there is no capture, or building the sprite throws, the default placeholder is shown and
    /// the photo is hidden. On success the placeholder is hidden.
    /// </summary>
    void SaveScreenshot()
    {
        if (SavedScreenshot != null)
        {
            GameoverPhotoDefault.gameObject.SetActive(false);
            try
            {
                GameoverPhoto.sprite = Sprite.Create(SavedScreenshot, new Rect(0, 0, SavedScreenshot.width, SavedScreenshot.height), new Vector2(0.5f, 0.5f));
            }
            catch(Exception)
            {
                GameoverPhotoDefault.gameObject.SetActive(true);
                GameoverPhoto.gameObject.SetActive(false);
            }
        }
        else
        {
            GameoverPhotoDefault.gameObject.SetActive(true);
            GameoverPhoto.gameObject.SetActive(false);
        }
    }

    void ShowAchievement()
    {
        PlayServices.Instance.UnlockAchievement(Achievements.Documentalist);
    }
}
