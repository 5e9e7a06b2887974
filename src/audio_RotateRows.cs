/*
 * Plays a random rotation clip on a temporary AudioSource that each call adds to this GameObject
 * and destroys once the clip has run, so overlapping calls sound together. Nothing plays when
 * sound is off in the Settings object read at Start.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class audio_RotateRows : MonoBehaviour
{

	public AudioClip[] rotateSounds = new AudioClip[0];

	private float rotatevolume = 0.3f;

	[NonSerialized]
	public gui_store script_settings = null;

	[NonSerialized]
	public bool sound_on = true;

	[NonSerialized]
	public bool music_on = true;

	public void GetSettings()
	{
		GameObject gameObject = GameObject.Find("Settings");
		script_settings = (gui_store)Boo.Lang.Runtime.RuntimeServices.Coerce((!gameObject) ? null : gameObject.GetComponent(typeof(gui_store)), typeof(gui_store));
		sound_on = (!script_settings || script_settings.sound_on);
		music_on = (!script_settings || script_settings.music_on);
	}

	public void Start()
	{
		GetSettings();
	}

	public IEnumerator rotateSound()
	{
		if (sound_on)
		{
			// A fresh source for each call means no call cuts off another call's clip.
			AudioSource rotateSource = (AudioSource)gameObject.AddComponent(typeof(AudioSource));
			// The int Random.Range picks an index from 0 to Length - 1, so rotateSounds must hold
			// at least one clip.
			rotateSource.clip = rotateSounds[Boo.Lang.Runtime.RuntimeServices.NormalizeArrayIndex(rotateSounds, UnityEngine.Random.Range(0, rotateSounds.Length))];
			rotateSource.Play();
			rotateSource.volume = rotatevolume;
			yield return new WaitForSeconds(rotateSource.clip.length);
			// Removes only the source this call added, after waiting the clip's full length.
			UnityEngine.Object.Destroy(rotateSource);
		}
	}

	public void RotateAlert()
	{
	}

	public void Main()
	{
	}
}
