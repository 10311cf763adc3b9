using UnityEngine;

/// <summary>
/// Analytics: logs each game event with its value.
/// </summary>
public class PDGATracker : MonoBehaviour
{
    public static PDGATracker Instance;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void SendEvent(string eventName, int value)
    {
        Debug.Log("GA event " + eventName + ": " + value);
    }
}
