/*
 * Tracks the endless run's state and the player's cell on a square board. Update adds frame time
 * to the timer only while the run has started and is not over. Each move is clamped to the range 0
 * to BoardSize - 1, so MoveRight at x 4 on the 5-cell board stays at 4. RestartGame zeroes the
 * timer, reopens the run and centres the player at 5 / 2 = 2.
 */
using System;
using UnityEngine;

/// <summary>
/// The run: its state, its timer and the player's cell on the board.
/// </summary>
public class EndlessDodge : MonoBehaviour
{
    public static EndlessDodge Instance;

    public bool gameStarted;
    public bool isGameOver;
    public bool isWarping;
    public bool canContinue;
    public bool IsForestLavaOpen;
    public float timer;

    public int BoardSize = 5;
    public int PlayerX;
    public int PlayerY;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    void Update()
    {
        if (gameStarted && !isGameOver)
        {
            timer += Time.deltaTime;
        }
    }

    public void MoveRight() { PlayerX = Math.Min(PlayerX + 1, BoardSize - 1); }
    public void MoveLeft() { PlayerX = Math.Max(PlayerX - 1, 0); }
    public void MoveUp() { PlayerY = Math.Min(PlayerY + 1, BoardSize - 1); }
    public void MoveDown() { PlayerY = Math.Max(PlayerY - 1, 0); }

    public void RestartGame()
    {
        timer = 0;
        isGameOver = false;
        gameStarted = true;
        PlayerX = BoardSize / 2;
        PlayerY = BoardSize / 2;
    }
}
