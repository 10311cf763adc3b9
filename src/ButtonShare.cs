/*
 * Sets the first child's Image sprite once at start to an icon chosen by the running platform.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonShare : MonoBehaviour {

	public Sprite iOSIcon;
	public Sprite androidIcon; 

	// Use this for initialization
	void Start () {
		// Any platform other than the iPhone player, editor included, gets the Android icon.
		transform.GetChild(0).GetComponent<Image>().sprite = Application.platform == RuntimePlatform.IPhonePlayer ? iOSIcon : androidIcon;
	}
}
