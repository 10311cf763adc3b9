/*
 * Drives a share popup. Show records the share type, sets the screenshot sprite and plays the show
 * animation. Share plays a click sound, passes the request to one of two share services according
 * to that type, and closes the popup one second later. Show and Share each send a tracking event.
 */
using UnityEngine;
using UnityEngine.UI;
using TapjoyUnity;

public class PopupShare : MonoBehaviour 
{
	public static PopupShare Instance;

    public Image Screenshot;

	void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public POPUP_SHARE_TYPE Type;
    public enum POPUP_SHARE_TYPE
    {
        FULL_UPGRADE,
        CHARACTER_PURCHASE,
        GOOD_SCORE
    }

    public void Share()
    {
        SoundController.Instance.PlayEffect(SoundController.Instance.snd_ui_click, .2f);

        // Only GOOD_SCORE goes to the gameplay share. FULL_UPGRADE and CHARACTER_PURCHASE both
        // share the new-character store screenshot.
        if(Type == POPUP_SHARE_TYPE.GOOD_SCORE)
            ShareService.Instance.ShareGameplayScreenshot();
        else
            ShareServiceStore.Instance.ShareScreenshotNewCharacter();

		// Close is invoked by its name after one second, so renaming Close stops the delayed hide.
		Invoke ("Close", 1.0f);
		Tapjoy.TrackEvent ("share", "share popup clicked " + Type.ToString (), 1);
    }

	public void Close()
	{
        GetComponent<Animator>().SetTrigger("hide");
        EventManager.TriggerEvent("PopupClosed", new GameEventArg());        
	}

    public void Show(Sprite screenShot, POPUP_SHARE_TYPE type)
    {        
        this.Type = type;
        this.Screenshot.sprite = screenShot;
        GetComponent<Animator>().SetTrigger("show");
        Tapjoy.TrackEvent ("share", "share popup shown " + type.ToString (), 1);
    }
}
