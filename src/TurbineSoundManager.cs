/*
 * Keeps the first instance in a static field and destroys later copies; plays music and indexed
 * effects on separate sources.
 */
using UnityEngine;

public class TurbineSoundManager : MonoBehaviour
{
    public static TurbineSoundManager instance = null;

    public AudioSource musicSource;
    public AudioSource efxSource;

    public AudioClip musicClip;
    public AudioClip[] efxClip;

    void Awake()
    {
        if (instance)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
    }

    public void PlayMusic()
    {
        musicSource.clip = musicClip;
        musicSource.Play();
    }

    public void StopMusic()
    {
        musicSource.Stop();
    }

    public void PlayEfx(int index, bool immediate = false)
    {
        // A non-immediate effect is dropped while one plays; immediate restarts the source.
        if (!immediate && efxSource.isPlaying)
        {
            return;
        }

        efxSource.clip = efxClip[index];
        efxSource.Play();
    }
}
