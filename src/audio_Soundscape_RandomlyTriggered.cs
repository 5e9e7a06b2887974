/*
 * Plays one randomly chosen clip at a time on the attached AudioSource, with random pitch and
 * volume. It waits a random time before each clip and then lets the clip finish before choosing
 * the next one. The running flag makes repeated startElement calls launch at most one run
 * coroutine until stopElement clears it.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
[RequireComponent(typeof(AudioSource))]
public class audio_Soundscape_RandomlyTriggered : MonoBehaviour
{
    public float minimumVolume = 0.5f;
    public float maximumVolume = 0.5f;
    public float minWait = 0;
    public float maxWait = 10;
    public float minPitch = 1;
    public float maxPitch = 1;
    public AudioClip[] clips = new AudioClip[0];
    float soundscapeVolume = 0;
    float runtimeVolume = 0;
    /// <summary>
    /// Set when run starts and cleared by stopElement.
    /// </summary>
    bool running = false;

    // Called when loaded
	public void Awake()
	{
		updateVolume(0.0f);
		audio.playOnAwake = false;
		audio.rolloffFactor = 0;
	}

	public void startElement()
	{
		// Calling StartCoroutine by name again without this check would run two loops at once.
		if (!running)
		{
			StartCoroutine("run");
			running = true;
		}
	}

	public void stopElement()
	{
		StopCoroutine("run");
		running = false;
	}

    // Called when the master soundscape volume changes
	public void updateVolume(float vol)
	{
		soundscapeVolume = vol;
		audio.volume = (vol * runtimeVolume);
	}

    // Continuously picks a random pitch, clip and volume, waits a random time, then plays the clip through
	public IEnumerator run()
	{
        while (true)
        {
            float pit = UnityEngine.Random.Range(minPitch, maxPitch);
            if (pit <= 0.1f)
            {
                pit = 0.1f;
            }
            audio.pitch = pit;
            // An integer range picks any valid index, from 0 to clips.Length - 1.
            audio.clip = clips[RuntimeServices.NormalizeArrayIndex(clips,UnityEngine.Random.Range(0,clips.Length))];

            // Scale gain by soundscape volume
            runtimeVolume = UnityEngine.Random.Range(minimumVolume, maximumVolume);
			audio.volume = (runtimeVolume * soundscapeVolume);

            yield return new WaitForSeconds(UnityEngine.Random.Range(minWait, maxWait));

            audio.Play();
            // Waits the clip's length at its pitch: a 2 s clip at pitch 0.5 takes 2 * (1 / 0.5) =
            // 4 s.
            yield return new WaitForSeconds(audio.clip.length * (1 / pit));
        }
	}
}
