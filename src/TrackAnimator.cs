using UnityEngine;

/// <summary>
/// A banner track; background is the track's background object.
/// </summary>
public class TrackAnimator : MonoBehaviour
{
    public GameObject background;
}
