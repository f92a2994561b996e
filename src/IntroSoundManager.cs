/*
 * Keeps one audio manager for the intro scene. PlayMusic assigns the music clip and starts it.
 * PlayEfx plays an effect by index, ignoring the call while an effect still plays unless immediate
 * is set.
 */
using UnityEngine;

public class IntroSoundManager : MonoBehaviour
{
    public AudioSource musicSource, efxSource;
    public AudioClip musicClip;
    public AudioClip[] efxClip;
    public static IntroSoundManager instance = null;

    void Awake()
    {
        // Any later copy destroys its own object, so instance keeps the first one that woke.
        if(instance)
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

    public void PlayEfx(int index, bool immediate=false)
    {
        if (!immediate && efxSource.isPlaying)
        {
            return ;
        }

        // The index must lie within efxClip, or the array access throws.
        efxSource.clip = efxClip[index];
        efxSource.Play();
    }
}
