/*
 * Turns touch swipes into single-step moves while play is running and no warp is active. When a
 * touch begins, its start time and position are recorded. On each movement the elapsed time and
 * distance are checked, and the first movement that qualifies moves the player once along its
 * dominant axis.
 */
using UnityEngine;

public class SwipeManager : MonoBehaviour 
{
    private float fingerStartTime = 0.0f;
    private Vector2 fingerStartPos = Vector2.zero;

    private bool isSwipe = false;
    private float minSwipeDist = 20.0f;
    private float maxSwipeTime = 0.6f;

    void Update () 
	{
        // Touches before the game starts, after game over and during warps make no move.
        if(EndlessDodge.Instance != null && EndlessDodge.Instance.gameStarted && !EndlessDodge.Instance.isGameOver && !EndlessDodge.Instance.isWarping)
        {
            if (Input.touchCount > 0)
            {
                // All touches share one start record, so a second finger that begins resets the
                // gesture of the first.
                foreach (Touch touch in Input.touches)
                {
                    switch (touch.phase)
                    {
                        case TouchPhase.Began:

                            /* this is a new touch */
                            isSwipe = true;
                            fingerStartTime = Time.time;
                            fingerStartPos = touch.position;

                            break;
                        case TouchPhase.Canceled:
                            /* The touch is being canceled */
                            isSwipe = false;
                            break;
                        // Ending a touch does nothing; the state waits for the next Began to reset
                        // it.
                        case TouchPhase.Ended:
                            break;
                        case TouchPhase.Moved:

							float gestureTime = Time.time - fingerStartTime;
							float gestureDist = (touch.position - fingerStartPos).magnitude;
							
							// A movement counts as a swipe only if it comes within 0.6 seconds and
							// more than 20 pixels from the start point. For example, 25 pixels
							// after 0.3 seconds qualifies, while 15 pixels does not.
							if (isSwipe && gestureTime < maxSwipeTime && gestureDist > minSwipeDist) {
								Vector2 direction = touch.position - fingerStartPos;
								Vector2 swipeType = Vector2.zero;
								
								// The larger component decides the direction, and ties count as
								// vertical. For example, direction (30, -40) gives swipeType (0,
								// -1) and a MoveDown.
								if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y)) {
									// the swipe is horizontal:
									swipeType = Vector2.right * Mathf.Sign(direction.x);
								} else {
									// the swipe is vertical:
									swipeType = Vector2.up * Mathf.Sign(direction.y);
								}
								
								if(swipeType.x != 0.0f) {
									if(swipeType.x > 0.0f) {
										// MOVE RIGHT
										EndlessDodge.Instance.MoveRight();
									} else {
										// MOVE LEFT
										EndlessDodge.Instance.MoveLeft();
									}
								}
								
								if(swipeType.y != 0.0f) {
									if(swipeType.y > 0.0f) {
										// MOVE UP
										EndlessDodge.Instance.MoveUp();
									} else {
										// MOVE DOWN
										EndlessDodge.Instance.MoveDown();
									}
								}
								// One gesture moves one cell; a new touch starts the next swipe.
								isSwipe = false;
								
							}
							
							break;
                    }
                }
            }
        }
	}
}
