/*
 * Plays the quantum music and sound effects behind a static instance; effects are chosen either by
 * index or from a two-step cycle.
 */
using UnityEngine;

public class QuantumSoundManager : MonoBehaviour
{
    public static QuantumSoundManager instance = null;

    public AudioSource musicSource;
    public AudioSource efxSource;

    public AudioClip musicClip;
    public AudioClip[] efxClip;

    int soundIndex;

    int SoundIndex
    {
        // Returns the current index and advances it modulo 2, so calls give 0, 1, 0, 1; from 1 it
        // returns 1 and stores 0. PlayEfx without an index therefore needs at least two clips.
        get
        {
            int result = soundIndex++;
            soundIndex %= 2;
            return result;
        }
        set
        {
            soundIndex = value;
        }
    }

    private void Awake()
    {
        if (instance)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        SoundIndex = 0;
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

    public void PlayEfx(bool immediate = false)
    {
        if(!immediate && efxSource.isPlaying)
        {
            return;
        }

        efxSource.clip = efxClip[SoundIndex];
        efxSource.Play();
    }

    public void PlayEfx(int index, bool immediate = false)
    {
        if (!immediate && efxSource.isPlaying)
        {
            return;
        }

        efxSource.clip = efxClip[index];
        efxSource.Play();
    }
}
