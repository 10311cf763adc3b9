/*
 * Switches this object's SpriteRenderer to one of seven assigned sprites, with one method per
 * pickup kind; the renderer is looked up once and then cached.
 */
using UnityEngine;

public class GotObject : MonoBehaviour {

		public Sprite sprite_coin;
		public Sprite sprite_heart;
		public Sprite sprite_star;
		public Sprite sprite_mushroom;
		public Sprite sprite_cold;
		public Sprite sprite_fire;
		public Sprite sprite_billete;

		private SpriteRenderer _sr;

		   
	

		/// <summary>
		/// Fetches the SpriteRenderer on first use and keeps it, so later Make calls skip
		/// GetComponent.
		/// </summary>
		private SpriteRenderer sr {
				get {
						if (_sr == null) {
								_sr = GetComponent<SpriteRenderer> ();
						}
						return _sr;
				}
		}
		public void MakeCoin (bool isBillete)
		{
				if (isBillete) {
						sr.sprite = sprite_billete;
				} else {
						sr.sprite = sprite_coin;
				}
		}

		public void MakeHeart ()
		{
				sr.sprite = sprite_heart;
		}

		public void MakeMushroom() {
				sr.sprite = sprite_mushroom;
		}

		public void MakeStar() {
				sr.sprite = sprite_star;
		}

		public void MakeCold() {
				sr.sprite = sprite_cold;
		}

		public void MakeFire() {
				sr.sprite = sprite_fire;
		}
}
