/*
 * Keeps one UI-sound player across scene loads: the first to wake becomes Sound, later copies
 * destroy themselves, and Click plays the clip.
 */
using UnityEngine;

/// <summary>
/// The UI sounds, kept across scenes.
/// </summary>
public class SoundController : MonoBehaviour
{
    public static SoundController Sound;
    public AudioClip click;

    void Awake()
    {
        if (Sound != null)
        {
            Destroy(gameObject);
            return;
        }
        Sound = this;
        DontDestroyOnLoad(gameObject);
    }

    public void Click()
    {
        GetComponent<AudioSource>().PlayOneShot(click);
    }
}
