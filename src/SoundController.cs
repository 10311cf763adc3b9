/*
 * Plays one-shot sound effects through the AudioSource this component requires; Awake keeps the
 * first instance awoken as the shared Instance.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundController : MonoBehaviour
{
    public static SoundController Instance;

    public AudioClip snd_ui_click;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void PlayEffect(AudioClip clip, float volume)
    {
        GetComponent<AudioSource>().PlayOneShot(clip, volume);
    }
}
