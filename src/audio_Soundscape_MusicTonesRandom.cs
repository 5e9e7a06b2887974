/*
 * Plays randomly chosen clips across a pool of AudioSources, each with a random pitch and volume,
 * with random waits between notes. Control runs through startElement and stopElement, which start
 * and stop the run coroutine by name, and updateVolume, which stores the master level applied to
 * later notes.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
[RequireComponent(typeof(AudioSource))]
public class audio_Soundscape_MusicTonesRandom : MonoBehaviour
{
    public float minimumVolume = 0.5f;
    public float maximumVolume = 0.5f;
    public float minWait = 0;
    public float maxWait = 10;
    public float minPitch = 1;
    public float maxPitch = 1;
    public AudioClip[] clips = new AudioClip[0];
    public AudioSource[] sources = new AudioSource[0];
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
		audio.volume = (vol * runtimeVolume);
	}

    // Continuously loops through the available clips and sound sources, choosing randomly each time
	public IEnumerator run()
	{
        while (true)
        {
            float pit = UnityEngine.Random.Range(minPitch, maxPitch);
            // A minimum pitch of 0.1 is enforced even if minPitch is set lower.
            if (pit <= 0.1f)
            {
                pit = 0.1f;
            }

            // Only the first idle source is used; when all are busy, this pass skips playing.
            foreach (AudioSource child in sources)
            {
                if (!child.isPlaying)
                {
					child.pitch = pit;
					// The integer Random.Range excludes its upper bound, so three clips give index
					// 0, 1 or 2 with equal chance, and repeats can occur.
					child.clip = clips[RuntimeServices.NormalizeArrayIndex(clips,UnityEngine.Random.Range(0,clips.Length))];

					// Scale gain by soundscape volume
					runtimeVolume = (UnityEngine.Random.Range(minimumVolume, maximumVolume) * soundscapeVolume);
					child.volume = runtimeVolume;

					// Go!
					child.Play();
					break;
                }
            }

            // Float Random.Range includes both ends, so waits fall anywhere from minWait to
            // maxWait.
            yield return new WaitForSeconds(UnityEngine.Random.Range(minWait, maxWait));
        }
	}
}
