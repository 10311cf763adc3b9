/*
 * On enable, refreshes game-over stars and gives the play button selection focus.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverUI : MonoBehaviour
{
    public Button ButtonPlay;
    void OnEnable()
    {
        PixelDodgeManager.Instance.gameUI.RefreshGameoverStars();
        ButtonPlay.Select();
    }
}
