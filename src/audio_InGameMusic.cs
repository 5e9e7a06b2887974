/*
 * Plays a looping music clip that fades in and can fade out. Awake silences the source and starts
 * StartMusic, which waits initialWait, starts FadeUp, then waits fadeWait before Play, so the fade
 * may begin before playback. FadeUp and FadeDown share fadeVolume.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(AudioSource))]
public class audio_InGameMusic : MonoBehaviour
{
    public AudioClip music;
    public float Volume = 0.5f;
    public float initialWait = 0;
    public float fadeWait = 0;
    float fadeVolume = 0;

    // Use this for initialization
    public void Awake()
    {
        audio.playOnAwake = false;
        audio.loop = true;
        audio.volume = 0;

        StartCoroutine(StartMusic());
    }

    public IEnumerator StartMusic()
    {
        audio.clip = music;
        yield return new WaitForSeconds(initialWait);
        StartCoroutine(FadeUp());
        yield return new WaitForSeconds(fadeWait);
        audio.Play();
    }
    public IEnumerator StopMusic()
    {
        yield return StartCoroutine(FadeDown());
        audio.Stop();
    }

    /// <summary>
    /// fadeVolume rises 0.5 per second, so the fade takes about two seconds and ends near Volume,
    /// possibly slightly over.
    /// </summary>
    IEnumerator FadeUp()
    {
        while (fadeVolume < 1)
        {
            fadeVolume += Time.deltaTime * 0.5f;
            audio.volume = fadeVolume * Volume;
            yield return 0;
        }
    }

    /// <summary>
    /// StopMusic waits on this, so Stop runs only after fadeVolume reaches 0 or below.
    /// </summary>
    IEnumerator FadeDown()
    {
        while (fadeVolume > 0)
        {
            fadeVolume -= Time.deltaTime * 0.5f;
            audio.volume = fadeVolume * Volume;
            yield return 0;
        }
    }
}
