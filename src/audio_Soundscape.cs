/*
 * Fades and switches a layered soundscape made of four groups of GameObjects, each carrying a
 * known element component. When sound is on in the Settings object, Start begins the fade-in and
 * calls startElement on each element. stopSoundscape waits for the fade-out to finish before
 * calling stopElement on each one. During a fade, every element receives the current level each
 * frame through updateVolume. Elements are reached by method name through
 * UnityRuntimeServices.Invoke, so each component must offer startElement, stopElement and
 * updateVolume.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class audio_Soundscape : MonoBehaviour
{

	public GameObject[] constantLoopings = new GameObject[0];

	public GameObject[] randomTriggered = new GameObject[0];

	public GameObject[] musicSequence = new GameObject[0];

	public GameObject[] tonesRandom = new GameObject[0];

	/// <summary>
	/// Target level of the fade-in and starting level of the fade-out.
	/// </summary>
	public float Volume = 0.8f;

	[NonSerialized]
	public gui_store script_settings = null;

	[NonSerialized]
	public bool sound_on = true;

	[NonSerialized]
	public bool music_on = true;

	public void GetSettings()
	{
		GameObject settingsObject = GameObject.Find("Settings");
		script_settings = (gui_store)Boo.Lang.Runtime.RuntimeServices.Coerce((!settingsObject) ? null : settingsObject.GetComponent(typeof(gui_store)), typeof(gui_store));
		sound_on = (!script_settings || script_settings.sound_on);
		music_on = (!script_settings || script_settings.music_on);
	}

	public void Awake()
	{
	}

	public void Start()
	{
		GetSettings();
		if (sound_on)
		{
			startSoundscape();
		}
	}

	public void startSoundscape()
	{
		// StartCoroutine runs fadeUp up to its first yield at once, so every element gets level 0
		// before its startElement call.
		StartCoroutine(fadeUp());
		foreach (GameObject element in constantLoopings)
		{
			// Each GameObject in a group must carry that group's component type, here
			// audio_Soundscape_ConstantLooping; the other groups use the types named below.
			UnityRuntimeServices.Invoke(element.GetComponent(typeof(audio_Soundscape_ConstantLooping)), "startElement", new object[0], typeof(MonoBehaviour));
		}
		foreach (GameObject element in randomTriggered)
		{
			UnityRuntimeServices.Invoke(element.GetComponent(typeof(audio_Soundscape_RandomlyTriggered)), "startElement", new object[0], typeof(MonoBehaviour));
		}
		foreach (GameObject element in musicSequence)
		{
			UnityRuntimeServices.Invoke(element.GetComponent(typeof(audio_Soundscape_MusicSequence)), "startElement", new object[0], typeof(MonoBehaviour));
		}
		foreach (GameObject element in tonesRandom)
		{
			UnityRuntimeServices.Invoke(element.GetComponent(typeof(audio_Soundscape_MusicTonesRandom)), "startElement", new object[0], typeof(MonoBehaviour));
		}
	}

	public IEnumerator stopSoundscape()
	{
		// With sound off nothing was started at Start, so nothing is faded or stopped.
		if (sound_on)
		{
			// Yielding the started coroutine holds this one until fadeDown's loop ends, so
			// elements are stopped only after their volume has been lowered.
			yield return StartCoroutine("fadeDown");
			foreach (GameObject element in constantLoopings)
			{
				UnityRuntimeServices.Invoke(element.GetComponent(typeof(audio_Soundscape_ConstantLooping)), "stopElement", new object[0], typeof(MonoBehaviour));
			}
			foreach (GameObject element in randomTriggered)
			{
				UnityRuntimeServices.Invoke(element.GetComponent(typeof(audio_Soundscape_RandomlyTriggered)), "stopElement", new object[0], typeof(MonoBehaviour));
			}
			foreach (GameObject element in musicSequence)
			{
				UnityRuntimeServices.Invoke(element.GetComponent(typeof(audio_Soundscape_MusicSequence)), "stopElement", new object[0], typeof(MonoBehaviour));
			}
			foreach (GameObject element in tonesRandom)
			{
				UnityRuntimeServices.Invoke(element.GetComponent(typeof(audio_Soundscape_MusicTonesRandom)), "stopElement", new object[0], typeof(MonoBehaviour));
			}
		}
	}

	private IEnumerator fadeUp()
	{
		// The level rises by half a unit per second of frame time, so with Volume at 0.8 the fade
		// takes about 1.6 seconds. The loop exits once the level passes Volume, so the last value
		// sent can sit just under it.
		for (float volumeLevel = 0f; volumeLevel <= Volume; volumeLevel += UnityEngine.Time.deltaTime * 0.5f)
		{
			foreach (GameObject element in constantLoopings)
			{
				UnityRuntimeServices.Invoke(element.GetComponent(typeof(audio_Soundscape_ConstantLooping)), "updateVolume", new object[1]
				{
					volumeLevel
				}, typeof(MonoBehaviour));
			}
			foreach (GameObject element in randomTriggered)
			{
				UnityRuntimeServices.Invoke(element.GetComponent(typeof(audio_Soundscape_RandomlyTriggered)), "updateVolume", new object[1]
				{
					volumeLevel
				}, typeof(MonoBehaviour));
			}
			foreach (GameObject element in musicSequence)
			{
				UnityRuntimeServices.Invoke(element.GetComponent(typeof(audio_Soundscape_MusicSequence)), "updateVolume", new object[1]
				{
					volumeLevel
				}, typeof(MonoBehaviour));
			}
			foreach (GameObject element in tonesRandom)
			{
				UnityRuntimeServices.Invoke(element.GetComponent(typeof(audio_Soundscape_MusicTonesRandom)), "updateVolume", new object[1]
				{
					volumeLevel
				}, typeof(MonoBehaviour));
			}
			// Wait one frame so that the next step uses a fresh deltaTime.
			yield return null;
		}
	}

	public IEnumerator fadeDown()
	{
		// Mirrors fadeUp downward; the last level sent is still above zero, because the loop ends
		// once the level reaches zero.
		for (float volumeLevel = Volume; volumeLevel > 0f; volumeLevel -= UnityEngine.Time.deltaTime * 0.5f)
		{
			foreach (GameObject element in constantLoopings)
			{
				UnityRuntimeServices.Invoke(element.GetComponent(typeof(audio_Soundscape_ConstantLooping)), "updateVolume", new object[1]
				{
					volumeLevel
				}, typeof(MonoBehaviour));
			}
			foreach (GameObject element in randomTriggered)
			{
				UnityRuntimeServices.Invoke(element.GetComponent(typeof(audio_Soundscape_RandomlyTriggered)), "updateVolume", new object[1]
				{
					volumeLevel
				}, typeof(MonoBehaviour));
			}
			foreach (GameObject element in musicSequence)
			{
				UnityRuntimeServices.Invoke(element.GetComponent(typeof(audio_Soundscape_MusicSequence)), "updateVolume", new object[1]
				{
					volumeLevel
				}, typeof(MonoBehaviour));
			}
			foreach (GameObject element in tonesRandom)
			{
				UnityRuntimeServices.Invoke(element.GetComponent(typeof(audio_Soundscape_MusicTonesRandom)), "updateVolume", new object[1]
				{
					volumeLevel
				}, typeof(MonoBehaviour));
			}
			yield return null;
		}
	}

	public void Main()
	{
	}
}
