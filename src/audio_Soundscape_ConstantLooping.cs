/*
 * Plays one clip on a loop through the attached AudioSource with no distance rolloff, starting
 * after a delay. Its loudness is this component's own volume multiplied by the master soundscape
 * level passed to updateVolume.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
[RequireComponent(typeof(AudioSource))]
public class audio_Soundscape_ConstantLooping : MonoBehaviour
{
    public float volume = 0.5f;
    public float startDelay = 0;

    // Called when loaded
	public void Awake()
	{
		audio.loop = true;
		audio.playOnAwake = false;
		audio.rolloffFactor = 0;

		// Starts silent until the first updateVolume call supplies the master level.
		updateVolume(0.0f);
	}

	public IEnumerator startElement()
	{
        // As an iterator, this runs only when driven as a coroutine; the delay uses scaled game
        // time.
        yield return new WaitForSeconds(startDelay);

        audio.Play();
        yield break;
	}

	public void stopElement()
	{
		audio.Stop();
	}

    // Called when the master soundscape volume changes
	public void updateVolume(float vol)
	{
		audio.volume = (vol * volume);
	}
}
