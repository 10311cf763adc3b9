/*
 * Moves the object diagonally down and right by speed per second on each axis, then sends it back
 * to (-850, spawnY) once x passes 850.
 */
using UnityEngine;

public class Meteor : MonoBehaviour {
		public float speed;
		public float spawnY;

		float maxX = 850f;
		float spawnX = -850f;

		void Start () {
	
		}
	
		void Update () {
				transform.Translate (speed * Time.deltaTime, speed * Time.deltaTime * -1f, 0);
			
				if (transform.position.x > maxX) {
						transform.position = new Vector3 (spawnX, spawnY, 0f);
			
				}
		}
}
