/*
 * Drives a soldier's footsteps and one-shot action sounds over a small pool of AudioSources.
 * StartWalk runs the Walk loop, which hands each step to the first idle source; StopWalk stops
 * that loop by name and plays one quieter closing step. Both take step clips in turn through a
 * shared index, so the closing step continues the same sequence. The falling and attack sounds
 * borrow the second pool source after a delay. Every Start method does nothing when sound is off
 * in the Settings object read at Start.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class audio_Soldier : MonoBehaviour
{

	/// <summary>
	/// Each step and stop sound gets a fresh random volume and pitch within these bounds; stop
	/// steps are quieter, 0.4 to 0.6 against 0.8 to 1.
	/// </summary>
	private float minStepVol = 0.8f;

	private float maxStepVol = 1f;

	private float minStepPitch = 0.85f;

	private float maxStepPitch = 1.1f;

	private float minStopVol = 0.4f;

	private float maxStopVol = 0.6f;

	private float minStopPitch = 0.85f;

	private float maxStopPitch = 1.1f;

	public AudioSource[] stepSources = new AudioSource[0];

	/// <summary>
	/// Next position in stepClips, shared by PlayStep and PlayStop; it wraps with modulo, so with
	/// three clips it goes 0, 1, 2, 0.
	/// </summary>
	private int index = 0;

	public AudioClip[] stepClips = new AudioClip[0];

	public AudioClip salutClip;

	public AudioClip attackClip;

	public AudioClip fallingDown;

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

	public void StartFallingDown()
	{
		if (sound_on)
		{
			StartCoroutine(FallingDown());
		}
	}

	private IEnumerator FallingDown()
	{
		// Index 1 needs at least two step sources, and setting a clip here interrupts any step
		// playing on that source.
		AudioSource falling = stepSources[1];
		yield return new WaitForSeconds(0.56f);
		falling.volume = 0.4f;
		falling.pitch = 1f;
		falling.clip = fallingDown;
		falling.Play();
	}

	public void StartAttack()
	{
		if (sound_on)
		{
			StartCoroutine(Attack());
		}
	}

	private IEnumerator Attack()
	{
		AudioSource attacking = stepSources[1];
		yield return new WaitForSeconds(0.5f);
		attacking.volume = 0.5f;
		attacking.pitch = 1f;
		attacking.clip = attackClip;
		attacking.Play();
		// The salute follows on the same source 4.2 seconds after the attack clip starts,
		// replacing the attack clip if it is still playing.
		yield return new WaitForSeconds(4.2f);
		attacking.clip = salutClip;
		attacking.Play();
	}

	public void StartWalk()
	{
		if (sound_on)
		{
			// Started by name so that StopWalk can end it with StopCoroutine("Walk").
			StartCoroutine("Walk");
		}
	}

	public void StopWalk()
	{
		if (sound_on)
		{
			StopCoroutine("Walk");
			PlayStop();
		}
	}

	public IEnumerator Walk()
	{
		yield return new WaitForSeconds(0.19f);
		// Loops until stopped from outside, playing one step every 0.25 seconds after an initial
		// 0.19 second delay.
		while (true)
		{
			PlayStep();
			yield return new WaitForSeconds(0.25f);
		}
	}

	private void PlayStep()
	{

		// When every source is still playing, the step is skipped and index does not advance;
		// PlayStop picks its source the same way.
		for (int i = 0; i < stepSources.Length; i++)
		{
			if (stepSources[i].isPlaying)
			{
				continue;
			}
			stepSources[i].volume = UnityEngine.Random.Range(minStepVol, maxStepVol);
			stepSources[i].pitch = UnityEngine.Random.Range(minStepPitch, maxStepPitch);
			stepSources[i].clip = stepClips[Boo.Lang.Runtime.RuntimeServices.NormalizeArrayIndex(stepClips, index)];
			index = (index + 1) % stepClips.Length;
			stepSources[i].Play();
			break;
		}
	}

	private void PlayStop()
	{

		for (int i = 0; i < stepSources.Length; i++)
		{
			if (stepSources[i].isPlaying)
			{
				continue;
			}
			stepSources[i].volume = UnityEngine.Random.Range(minStopVol, maxStopVol);
			stepSources[i].pitch = UnityEngine.Random.Range(minStopPitch, maxStopPitch);
			stepSources[i].clip = stepClips[Boo.Lang.Runtime.RuntimeServices.NormalizeArrayIndex(stepClips, index)];
			index = (index + 1) % stepClips.Length;
			stepSources[i].Play();
			break;
		}
	}

	public void Main()
	{
	}
}
