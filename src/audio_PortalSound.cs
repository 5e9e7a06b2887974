/*
 * Plays a two-part portal sound on this object's AudioSource. After a short delay it plays the
 * emerge clip, then the disappear clip. It plays nothing when sound is off in the Settings object,
 * which is read once at Start.
 */
using System;
using Boo.Lang.Runtime;
using System.Collections;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(AudioSource))]
public class audio_PortalSound : MonoBehaviour
{

	private float Volume = 0.3f;

	public AudioClip emergeClip;

	public AudioClip disappearClip;

	[NonSerialized]
	public gui_store script_settings = null;

	[NonSerialized]
	public bool sound_on = true;

	[NonSerialized]
	public bool music_on = true;

	public void GetSettings()
	{
		GameObject gameObject = GameObject.Find("Settings");
		// With no Settings object, or no gui_store on it, script_settings is null and both flags
		// default to true.
		script_settings = (gui_store)RuntimeServices.Coerce((!gameObject) ? null : gameObject.GetComponent(typeof(gui_store)), typeof(gui_store));
		sound_on = (!script_settings || script_settings.sound_on);
		music_on = (!script_settings || script_settings.music_on);
	}

	public void Start()
	{
		GetSettings();
	}

	public IEnumerator PortalSound()
	{
		if (sound_on)
		{
			// audio is the AudioSource that RequireComponent keeps on this GameObject.
			audio.volume = Volume;
			audio.clip = emergeClip;
			yield return new WaitForSeconds(0.9f);
			audio.Play();
			yield return new WaitForSeconds(3.93f);
			// Play restarts the single source, so the emerge clip is cut off if it runs longer
			// than 3.93 seconds.
			audio.clip = disappearClip;
			audio.Play();
		}
	}

	public void Main()
	{
	}
}
