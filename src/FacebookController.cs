/*
 * Logs in to Facebook and loads the player's profile and the friends' scores through a chain of
 * callbacks. A failed login is logged and stops the chain. Otherwise "FacebookLoginComplete" is
 * raised and the profile request starts. GetProfile stores the player, asks for the picture, which
 * arrives later, and then asks for the friends. GetFriends builds the friends list, raises
 * "FacebookGetProfilesComplete", and fetches the scores. Each friend found in the scores gets
 * their map, and the rest keep Scores as null. "AWSScoresRetrieved" is raised last, so listeners
 * of that event see every score already assigned.
 */
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Facebook login, the player's and the friends' profiles, and the friends' scores from the scores server.
/// </summary>
public class FacebookController : MonoBehaviour
{
    public static FacebookController Instance;

    public FacebookUser MyProfile;
    public List<FacebookUser> FacebookFriends;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        FB.Init(() => Debug.Log("FB initialized"));
    }

    public void CallLogin()
    {
        FB.LogInWithReadPermissions(new List<string>() { "public_profile", "user_friends" }, result =>
        {
            if (result.Error != null)
            {
                Debug.Log("FB login failed: " + result.Error);
                return;
            }
            EventManager.TriggerEvent("FacebookLoginComplete", new GameEventArg());
            FB.API("me?fields=id,name", HttpMethod.GET, GetProfile);
        });
    }

    void GetProfile(IGraphResult result)
    {
        MyProfile = new FacebookUser() { id = (string)result.ResultDictionary["id"], name = (string)result.ResultDictionary["name"] };
        FB.API("me/picture?type=square", HttpMethod.GET, picture => MyProfile.texturePicture = picture.Texture);
        FB.API("me/friends?fields=id,name", HttpMethod.GET, GetFriends);
    }

    void GetFriends(IGraphResult result)
    {
        FacebookFriends = new List<FacebookUser>();
        foreach (Dictionary<string, object> friend in (List<object>)result.ResultDictionary["data"])
        {
            FacebookFriends.Add(new FacebookUser() { id = (string)friend["id"], name = (string)friend["name"] });
        }
        EventManager.TriggerEvent("FacebookGetProfilesComplete", new GameEventArg());

        ScoresServer.GetScores(FacebookFriends.Select(f => f.id), scores =>
        {
            foreach (FacebookUser friend in FacebookFriends)
            {
                Dictionary<string, int> friendScores;
                if (scores.TryGetValue(friend.id, out friendScores))
                {
                    friend.Scores = friendScores;
                }
            }
            EventManager.TriggerEvent("AWSScoresRetrieved", new GameEventArg());
        });
    }
}
