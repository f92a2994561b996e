using UnityEngine;

/// <summary>
/// The first instance wins; later copies destroy themselves.
/// </summary>
public class IntroSoundManager : MonoBehaviour
{
    public AudioSource musicSource, efxSource;
    public AudioClip musicClip;
    public AudioClip[] efxClip;
    public static IntroSoundManager instance = null;

    void Awake()
    {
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
        // Here immediate blocks the effect while one is playing, the opposite of
        // GravitySoundManager.PlayEfx.
        if (immediate && efxSource.isPlaying)
        {
            return ;
        }

        efxSource.clip = efxClip[index];
        efxSource.Play();
    }
}
