/*
 * Holds one music source and one effect source behind a static instance; a second copy destroys
 * itself on wake.
 */
using UnityEngine;

public class MagnetSoundManager : MonoBehaviour
{
    public static MagnetSoundManager instance = null;

    public AudioSource musicSource;
    public AudioSource efxSource;

    public AudioClip musicClip;
    public AudioClip[] efxClip;

    private void Awake()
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
        // Unless immediate is set, a new effect is dropped while one is playing; immediate cuts
        // the current one off.
        if (!immediate && efxSource.isPlaying)
        {
            return;
        }

        efxSource.clip = efxClip[index];
        efxSource.Play();
    }
}
