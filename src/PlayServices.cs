/*
 * Reports achievements to Unity's Social API at full progress and logs whether the report
 * succeeded; Awake keeps the first instance awoken as the shared Instance.
 */
using UnityEngine;

/// <summary>
/// The achievements service.
/// </summary>
public class PlayServices : MonoBehaviour
{
    public static PlayServices Instance;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void UnlockAchievement(string id)
    {
        Social.ReportProgress(id, 100.0, success => Debug.Log("Achievement " + id + " reported: " + success));
    }
}
