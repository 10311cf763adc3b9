using UnityEngine;

/// <summary>
/// Services kept for the whole game: the phone's share sheet and the request to open the store when
/// the main menu starts.
/// </summary>
public class CoreServices : MonoBehaviour
{
    public static CoreServices Instance;

    public ShareSheet Share;
    public bool OpenStoreOnStartMainMenu;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }
}
