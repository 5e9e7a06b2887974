/*
 * Plays one randomly chosen tree clip on an assigned AudioSource, following the sound setting read
 * from the Settings object at Start. A busy flag stops a second call from starting a clip while
 * one is pending or playing.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class audio_Props : MonoBehaviour
{

	public AudioClip[] treeClips = new AudioClip[0];

	private float treeVolume = 0.6f;

	public AudioSource source;

	/// <summary>
	/// True from the moment TreesRotate accepts a call until its clip has finished.
	/// </summary>
	private bool treePlaying = false;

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

	public IEnumerator TreesRotate()
	{
		if (sound_on && !treePlaying)
		{
			// Set before the 0.75 second delay, so calls made during the delay are ignored too.
			treePlaying = true;
			yield return new WaitForSeconds(0.75f);
			source.volume = treeVolume;
			// The int overload of Random.Range excludes its upper bound, so the index runs from 0
			// to Length - 1, and treeClips needs at least one clip.
			source.clip = treeClips[Boo.Lang.Runtime.RuntimeServices.NormalizeArrayIndex(treeClips, UnityEngine.Random.Range(0, treeClips.Length))];
			source.Play();
			yield return new WaitForSeconds(source.clip.length);
			treePlaying = false;
		}
	}

	public void Main()
	{
	}
}
