using UnityEngine;

/// <summary>
/// The in-game UI; on game over it shows the stars the run earned.
/// </summary>
public class GameUI : MonoBehaviour
{
    public GameObject[] GameoverStars;
    /// <summary>
    /// Seconds the run must last to earn each star.
    /// </summary>
    public float[] StarTimes;

    public void RefreshGameoverStars()
    {
        for (int i = 0; i < GameoverStars.Length; i++)
        {
            GameoverStars[i].SetActive(EndlessDodge.Instance.timer >= StarTimes[i]);
        }
    }
}
