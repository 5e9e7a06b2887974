/*
 * Plays clips in round-robin order across a pool of AudioSources, giving each note a random pitch
 * and volume and spacing notes by random waits. startElement and stopElement start and stop the
 * run coroutine by name. updateVolume records the master level, which scales only notes started
 * afterwards.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
[RequireComponent(typeof(AudioSource))]
public class audio_Soundscape_MusicSequence : MonoBehaviour
{
    public float minimumVolume = 0.5f;
    public float maximumVolume = 0.5f;
    public float minWait = 0;
    public float maxWait = 10;
    public float minPitch = 1;
    public float maxPitch = 1;
    public AudioClip[] clips = new AudioClip[0];
    int index = 0;
    public AudioSource[] sources = new AudioSource[0];
    /// <summary>
    /// Starts at 0, so every note is silent until updateVolume sets a master level.
    /// </summary>
    float soundscapeVolume = 0;
    float runtimeVolume = 0;

    // Called when loaded
	public void Awake()
	{
		updateVolume(0.0f);
		audio.playOnAwake = false;
		audio.rolloffFactor = 0;
	}

	public void startElement()
	{
		StartCoroutine("run");
	}

	public void stopElement()
	{
		StopCoroutine("run");
	}

    // Called when the master soundscape volume changes
	public void updateVolume(float vol)
	{
		soundscapeVolume = vol;
		// Changes only this object's own AudioSource; the pool sources get their gain when each
		// note starts.
		audio.volume = (vol * runtimeVolume);
	}

    // Continuously loops through the available clips, playing a new one whenever nothing is currently playing
	public IEnumerator run()
	{
        while (true)
        {
            float pit = UnityEngine.Random.Range(minPitch, maxPitch);
            // A pitch range at or below zero is clamped up to 0.1.
            if (pit <= 0.1f)
            {
                pit = 0.1f;
            }

            // Only the first idle source gets a clip. If every source is busy, this round plays
            // nothing and the index stays put.
            foreach (AudioSource child in sources)
            {
                if (!child.isPlaying)
                {
					child.pitch = pit;
					// The index wraps around, so with three clips it runs 0, 1, 2, 0.
					child.clip = clips[RuntimeServices.NormalizeArrayIndex(clips,index)];

					// Round-robin clips
					index = (index + 1) % clips.Length;

					// Scale gain by soundscape volume
					runtimeVolume = (UnityEngine.Random.Range(minimumVolume, maximumVolume) * soundscapeVolume);
					child.volume = runtimeVolume;

					// Go!
					child.Play();
					break;
                }
            }

            // The wait counts from when a note starts, not from when it ends, so notes can overlap
            // on different sources.
            yield return new WaitForSeconds(UnityEngine.Random.Range(minWait, maxWait));
        }
	}
}
