using UnityEngine;

/// <summary>
/// The current mission and a won one that waits to be collected.
/// </summary>
public class MissionManager : MonoBehaviour
{
    public static MissionManager Instance;

    public Mission CurrentMission;
    public Mission WonMission;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public bool IsMissionToCollect()
    {
        return WonMission != null;
    }

    public bool IsMissionAvailableToShow()
    {
        return CurrentMission != null || WonMission != null;
    }
}
