using UnityEngine;

/// <summary>
/// The music, kept across scenes; a level lowers it under the game's sounds.
/// </summary>
public class MusicController : MonoBehaviour
{
    public static MusicController Music;
    public float lowVolumeLevel = 0.3f;

    void Awake()
    {
        if (Music != null)
        {
            Destroy(gameObject);
            return;
        }
        Music = this;
        DontDestroyOnLoad(gameObject);
    }

    public void lowVolume()
    {
        GetComponent<AudioSource>().volume = lowVolumeLevel;
    }
}
