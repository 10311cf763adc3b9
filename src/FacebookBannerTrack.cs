/*
 * Fills the bottom banner track with either a Facebook connect prompt or a five-slot leaderboard
 * of the player and friends, for the current map or endless mode. UpdateTrack runs on enable, when
 * the AWSScoresRetrieved event fires, and after the delayed check behind the connect button. The
 * profiles-complete event switches to the taller logged-in layout and shows the loader until
 * scores arrive. BannerSystem checks CanShow before choosing this track, and its other bottom
 * banners reset the layout this class enlarges.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;



public class FacebookBannerTrack : MonoBehaviour 
{
	public Transform ConnectContainer;
	public Transform FriendsContainer;
	public Transform[] FriendBoxes;
	public Sprite DefaultAvatar;

	public Transform Loader;

    void OnEnable()
    {
        // The track is drawn before the listeners are added, so it shows the current state even if
        // no event follows.
        UpdateTrack();
		EventManager.StartListening("FacebookGetProfilesComplete", FacebookGetProfilesComplete);
		EventManager.StartListening("FacebookLoginComplete", FacebookLoginComplete);
		EventManager.StartListening("AWSScoresRetrieved", AWSScoresRetrieved);
    }
	
    void OnDisable()
    {
		EventManager.StopListening("FacebookGetProfilesComplete", FacebookGetProfilesComplete);
		EventManager.StopListening("FacebookLoginComplete", FacebookLoginComplete);
		EventManager.StopListening("AWSScoresRetrieved", AWSScoresRetrieved);
    }

    public bool CanShow()
    {
        // Only initialization of the Facebook SDK is checked; a logged-out player still gets the
        // connect prompt.
        return Facebook.Unity.FB.IsInitialized;
    }

	/// <summary>
	/// Shortens a display name to fit a box, keeping at most the first two space-separated words.
	/// With a first word of up to 8 characters, a second word of up to 9 characters is kept whole,
	/// and a longer one is cut to 8, so "Ann Christopherson" becomes "Ann Christop". A single word
	/// over 17 characters is cut to its first 16.
	/// </summary>
	string ParseFbName(string original)
	{
		string [] names = original.Split(" ".ToCharArray());

		string result = string.Empty;

		if (names.Length > 1)
		{
			result = names[0] + " ";

			if (result.Length > 9)
			{
				// Equals 18 minus the length of the first word plus its space. For example,
				// "Alexandrina " (12 characters) gives 6, so up to 5 letters of the second word
				// are kept; a first word of 17 or more characters keeps none.
				int maxRemanent = 9 - result.Length + 9;
				if(names[1].Length > maxRemanent)
				{
					result += names[1].Substring(0, Mathf.Max(0, maxRemanent - 1));
				}
				else
				{
					result += names[1];
				}
			}
			else if (names[1].Length > 9)
			{
				result += names[1].Substring(0, 8);
			}
			else
			{
				result += names[1];
			}
		} 
		else if (original.Length > 17)
		{
			result = original.Substring(0, 16);
		}
		else
		{
			result = original;
		}
		
		return result;
	}

    private void UpdateTrack()
    {
		// The loader is hidden on every redraw; only FacebookGetProfilesComplete shows it.
		Loader.gameObject.SetActive(false);

		// Before the SDK is initialized, nothing else on the track changes.
		if (Facebook.Unity.FB.IsInitialized)
		{
			RectTransform bg = transform.GetComponent<TrackAnimator>().background.GetComponent<RectTransform>();
			if (Facebook.Unity.FB.IsLoggedIn)
			{
				ConnectContainer.gameObject.SetActive(false);
				transform.localPosition = new Vector3(0, -50.0f, 0);
				bg.sizeDelta = new Vector2(1500, 300);

				List<FacebookUser> sortedUsers = new List<FacebookUser>();
				List<int> sortedScores  = new List<int>();

				// The player's own entry uses the rounded best time: the overall top time in
				// endless mode, otherwise the current map's top time.
				int score = 0;
				if (FacebookController.Instance.MyProfile != null)
				{
					if (PDSaveManager.IsPlayingEndless)
					{
						score = Mathf.RoundToInt(PixelDodgeManager.Instance.MapController.GetTopTime(MapController.MAP_NAME.UNDEFINED, true));
					}
					else
					{
						score = Mathf.RoundToInt(PixelDodgeManager.Instance.MapController.GetTopTime(PixelDodgeManager.Instance.MapController.CurrentMap, false));
					}
					// The player's entry is added first when present, so friends are inserted
					// around it.
					sortedUsers.Add(FacebookController.Instance.MyProfile);
					sortedScores.Add(score);
				}

				if (FacebookController.Instance.FacebookFriends != null)
				{
					foreach (FacebookUser friend in FacebookController.Instance.FacebookFriends)
					{
						 
						score = 0;
						if (friend.Scores != null)
						{	
							if (PDSaveManager.IsPlayingEndless)
							{
								// Friend scores are looked up by "JUMPER" in endless mode and by
								// the current map's name otherwise; a friend without scores counts
								// as 0.
								score = friend.Scores["JUMPER"];
							}
							else
							{
								score = friend.Scores[PixelDodgeManager.Instance.MapController.CurrentMap.ToString()];
							}
						}

						// Insertion sort in ascending score order, keeping sortedScores aligned
						// with sortedUsers. Ties go in front of earlier entries with the same
						// score.
						if (sortedUsers.Count == 0)
						{
							sortedUsers.Add(friend);
							sortedScores.Add(score);
						}
						else
						{
							for (int i = 0; i < sortedUsers.Count; i++)
							{
								if (score <= sortedScores[i])
								{
									sortedScores.Insert(i, score);
									sortedUsers.Insert(i, friend);
									break;
								}
								else if (i == sortedUsers.Count - 1)
								{
									sortedScores.Add(score);
									sortedUsers.Add(friend);
									break;
								}
							}
						}
					}
				}
				// With more than five entries, a window of five around the player is kept,
				// normally two on each side. For 10 entries with the player at index 5, three
				// entries are removed from the front, which moves the player to index 2. Then two
				// entries after index 4 are removed, which keeps original indices 3 to 7.
				if (sortedUsers.Count > 5)
				{
					int clampStart = 0;

					if(FacebookController.Instance.MyProfile != null)
					{
						for(int i = 0; i < sortedUsers.Count; i++)
						{
							if( sortedUsers[i].id == FacebookController.Instance.MyProfile.id)
							{
								clampStart = i;
								break;
							}
						}
						int clampsL = 2;
						int clampsR = 2;
						// Near either end the window shifts. With 8 entries and the player last,
						// clampsL becomes 4 and clampsR 0, which keeps the top five. With the
						// player at index 0, clampsR becomes 4.
						if(clampStart < 2)
						{
							clampsL -= 2 - clampStart;
							clampsR += 2 - clampStart;
						}
						else if(clampStart > (sortedUsers.Count - 3))
						{
							clampsL += (sortedUsers.Count - clampStart - 3) * -1;
							clampsR -= (sortedUsers.Count - clampStart - 3) * -1;
						}

						if(clampStart - clampsL > 0)
						{
							sortedUsers.RemoveRange(0, clampStart - clampsL);
						}

						// The player's index is found again because the removal at the front moved
						// it.
						for(int i = 0; i < sortedUsers.Count; i++)
						{
							if( sortedUsers[i].id == FacebookController.Instance.MyProfile.id)
							{
								clampStart = i;
								break;
							}
						}
						if (sortedUsers.Count - clampsR - clampStart - 1 > 0)
						{
							sortedUsers.RemoveRange(clampStart + 1 + clampsR, sortedUsers.Count - clampsR - clampStart - 1);
						}
					}
					else
					{
						// Without a player profile, the last four entries, which hold the highest
						// scores, are kept.
						sortedUsers.RemoveRange(0, sortedUsers.Count - 4);
					}
				}

				// FriendBoxes must hold at least five boxes. Boxes fill in ascending score order,
				// and slots without an entry are hidden.
				for (int i = 0; i < 5; i++)
				{
					Transform profileBox = FriendBoxes[i];
					if (sortedUsers.Count > i)
					{
						if(FacebookController.Instance.MyProfile != null && sortedUsers[i].id == FacebookController.Instance.MyProfile.id)
						{
							//my user
							Texture2D mypic = FacebookController.Instance.MyProfile.texturePicture;
							string top;
							if (PDSaveManager.IsPlayingEndless)
							{
								// The player's box shows the best time as a whole number.
								top = PixelDodgeManager.Instance.MapController.GetTopTime(MapController.MAP_NAME.UNDEFINED, true).ToString("0");
							}
							else
							{
								top = PixelDodgeManager.Instance.MapController.GetTopTime(PixelDodgeManager.Instance.MapController.CurrentMap, false).ToString("0");
							}
							SetProfileBoxData(profileBox, Sprite.Create(mypic, new Rect(0.0f, 0.0f, mypic.width, mypic.height ), new Vector2(0.5f, 0.5f), 1.0f), ParseFbName(FacebookController.Instance.MyProfile.name), top);
						}
						else
						{
							Texture2D tex = null;
							if (sortedUsers[i].texturePicture != null)
							{
								tex = sortedUsers[i].texturePicture;
							}
							string top = "0";
							if (sortedUsers[i].Scores != null)
							{
								if (PDSaveManager.IsPlayingEndless)
								{
									top = sortedUsers[i].Scores["JUMPER"].ToString();
								}
								else
								{
									top = sortedUsers[i].Scores[PixelDodgeManager.Instance.MapController.CurrentMap.ToString()].ToString();
								}
							}
							// Friends without a downloaded picture get DefaultAvatar.
							Sprite avatar = tex != null ? Sprite.Create(tex, new Rect(0.0f, 0.0f, tex.width, tex.height ), new Vector2(0.5f, 0.5f), 1.0f) : DefaultAvatar;
							SetProfileBoxData(profileBox, avatar, ParseFbName(sortedUsers[i].name), top);
						}
						profileBox.gameObject.SetActive(true);
					}
					else
					{
						profileBox.gameObject.SetActive(false);
					}
				}
				FriendsContainer.gameObject.SetActive(true);
			}
			else
			{
				// When logged out, the short 1500 by 200 layout with the connect prompt is used.
				transform.localPosition = Vector3.zero;
				bg.sizeDelta = new Vector2(1500, 200);
				Loader.gameObject.SetActive(false);
				FriendsContainer.gameObject.SetActive(false);
				ConnectContainer.gameObject.SetActive(true);
			}
		}
    }

	private void SetProfileBoxData(Transform box, Sprite avatar, string name, string top)
	{
		// A null avatar keeps the box's current sprite. The children must be in this order: avatar
		// image, name text, score text.
		if(avatar != null)
		{
			box.GetChild(0).GetComponent<Image>().sprite = avatar;
		}
		box.GetChild(1).GetComponent<Text>().text = name;
		box.GetChild(2).GetComponent<Text>().text = top;
	}

    public void Connect()
    {
        SoundController.Instance.PlayEffect(SoundController.Instance.snd_ui_click, 0.5f);
        // The action waits 0.2 seconds so the click sound starts first.
        Invoke("ConnectDelayed", 0.2f);
    }
    private void ConnectDelayed()
    {
        // If the player is already logged in, or the SDK is not initialized, the track is only
        // redrawn. If the SDK is initialized but the player is logged out, login starts.
        if (Facebook.Unity.FB.IsInitialized)
        {
            if (Facebook.Unity.FB.IsLoggedIn)
            {
                UpdateTrack();
            }
            else
            {
                FacebookController.Instance.CallLogin();
            }
        }
        else 
        {
            UpdateTrack();
        }
    }
	void FacebookLoginComplete(GameEventArg evt)
	{
    }
	void AWSScoresRetrieved(GameEventArg evt)
	{
		UpdateTrack();
	}
	void FacebookGetProfilesComplete(GameEventArg evt)
	{
		// Shows the logged-in layout with the loader until AWSScoresRetrieved triggers
		// UpdateTrack, which hides the loader and fills the boxes.
		ConnectContainer.gameObject.SetActive(false);
		transform.localPosition = new Vector3(0, -50.0f, 0);
		RectTransform bg = transform.GetComponent<TrackAnimator>().background.GetComponent<RectTransform>();
		bg.sizeDelta = new Vector2(1500, 300);
		Loader.gameObject.SetActive(true);

	}
}
