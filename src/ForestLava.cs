/*
 * Plays the pit's open and close animations and tracks whether it is open; on closing, both flags
 * clear only after a 0.3 second delay.
 */
using UnityEngine;

public class ForestLava : MonoBehaviour {
		public bool IsPitOpen;
		
		public void OpenPit() {
				IsPitOpen = true;
				GetComponent<Animator> ().SetTrigger ("open");
		}
		
		public void ClosePit() {
				GetComponent<Animator> ().SetTrigger ("close");
				Invoke ("MarkAsClosedPit", 0.3f);
		}
	
		private void MarkAsClosedPit() {
				IsPitOpen = false;
				EndlessDodge.Instance.IsForestLavaOpen = false;
		}

}
