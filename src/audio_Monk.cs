/*
 * Plays the monk character's sound effects, scaling most volumes by a master multiplier of 2.6.
 * Most effects are skipped when the sound setting read at Start is off. Reused sources assigned in
 * the inspector handle bouncing, grunts, sitting and rising, and the wave jump. One-off effects
 * add a temporary AudioSource, wait for the clip's length, then destroy it. Bouncing runs as a
 * coroutine named "Run", started by StartBounce and stopped by StopBounce. The other timed effects
 * are coroutines that callers must run with StartCoroutine.
 */
using System;
using UnityEngine;

[Serializable]
public class audio_Monk : MonoBehaviour
{
	private float monkMasterVolume;

	private float rolloff;

	private float minBounceVol;

	private float maxBounceVol;

	private float minBouncePitch;

	private float maxBouncePitch;

	private float minGruntVol;

	private float maxGruntVol;

	private float minGruntPitch;

	private float maxGruntPitch;

	private float minStartVol;

	private float maxStartVol;

	private float minStartPitch;

	private float maxStartPitch;

	private float sitVolume;

	private float riseVolume;

	private float dontrotatevolume;

	private float winDanceVolume;

	private float dieVolume;

	private float jumpOutVolume;

	private float jumpInVolume;

	private float waveJumpVol;

	private float shockedVol;

	private bool bouncing;

	private bool alerting;

	private bool waveAbort;

	public AudioSource[] bounceSources;

	public AudioSource gruntSource;

	public AudioSource sitRiseSource;

	public AudioSource waveJumpSource;

	public AudioClip startClip;

	public AudioClip dontRotateSound;

	public AudioClip[] bounceClips;

	public AudioClip[] gruntClips;

	public AudioClip[] sitClips;

	public AudioClip[] riseClips;

	public AudioClip danceClip;

	public AudioClip dyingClip;

	public AudioClip jumpingIntoPortalClip;

	public AudioClip jumpingOutoffPortalClip;

	public AudioClip shockedClip;

	public gui_store script_settings;

	public bool sound_on;

	public bool music_on;

	/// <summary>
	/// These array sizes are only defaults: two bounce sources, three bounce clips, four grunt
	/// clips, and two each of sit and rise clips. Serialized inspector values for the public fields
	/// replace them.
	/// </summary>
	public audio_Monk()
	{
		// Multiplies most volumes; for example, sitting gives 0.9 × 2.6 = 2.34, which
		// AudioSource.volume clamps to 1.
		monkMasterVolume = 2.6f;
		rolloff = 0.4f;
		minBounceVol = 0.25f;
		maxBounceVol = 0.4f;
		minBouncePitch = 0.85f;
		maxBouncePitch = 1.05f;
		minGruntVol = 0.6f;
		maxGruntVol = 0.9f;
		minGruntPitch = 0.85f;
		maxGruntPitch = 1.2f;
		minStartVol = 0.4f;
		maxStartVol = 0.7f;
		minStartPitch = 0.9f;
		maxStartPitch = 1f;
		sitVolume = 0.9f;
		riseVolume = 0.7f;
		dontrotatevolume = 0.12f;
		winDanceVolume = 2f;
		dieVolume = 7f;
		jumpOutVolume = 0.49f;
		jumpInVolume = 2.4f;
		waveJumpVol = 1f;
		shockedVol = 1.6f;
		bouncing = false;
		alerting = false;
		waveAbort = false;
		bounceSources = new AudioSource[2];
		bounceClips = new AudioClip[3];
		gruntClips = new AudioClip[4];
		sitClips = new AudioClip[2];
		riseClips = new AudioClip[2];
		script_settings = null;
		sound_on = true;
		music_on = true;
	}

	/// <summary>
	/// When no object named "Settings" exists, or it lacks a gui_store, both flags fall back to
	/// true.
	/// </summary>
	public void GetSettings()
	{
		GameObject settings = GameObject.Find("Settings");
		script_settings = (settings ? settings.GetComponent(typeof(gui_store)) : null) as gui_store;
		sound_on = (!script_settings || script_settings.sound_on);
		music_on = (!script_settings || script_settings.music_on);
	}

	/// <summary>
	/// Sets playOnAwake and rolloff only on sources already attached; sources added later set these
	/// themselves.
	/// </summary>
	public void Awake()
	{
		foreach (object component in gameObject.GetComponents(typeof(AudioSource)))
		{
			AudioSource audioSource = component as AudioSource;
			audioSource.playOnAwake = false;
			audioSource.rolloffFactor = rolloff;
		}
	}

	public void Start()
	{
		GetSettings();
	}

	/// <summary>
	/// The alerting flag blocks overlap, so a call made while an alert is still playing does
	/// nothing.
	/// </summary>
	public System.Collections.IEnumerator RotateAlert()
	{
			if (sound_on && !alerting)
			{
				alerting = true;
				AudioSource audioSource = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
				audioSource.rolloffFactor = rolloff;
				audioSource.clip = dontRotateSound;
				audioSource.volume = dontrotatevolume * monkMasterVolume;
				audioSource.Play();
				yield return new WaitForSeconds(audioSource.clip.length);
				UnityEngine.Object.Destroy(audioSource);
				alerting = false;
			}
			yield return null;
	}

	/// <summary>
	/// Calling StopWaveAndJump within the 2.5 second wait cancels playback; this volume is not
	/// scaled by the master multiplier.
	/// </summary>
	public System.Collections.IEnumerator PlayWaveAndJump()
	{
			if (sound_on)
			{
				waveAbort = false;
				yield return new WaitForSeconds(2.5f);
				if (!waveAbort)
				{
					waveJumpSource.volume = waveJumpVol;
					waveJumpSource.Play();
				}
			}
			yield return null;
	}

	public void StopWaveAndJump()
	{
		if (sound_on)
		{
			waveAbort = true;
		}
	}

	public void ClickMonk()
	{
	}

	/// <summary>
	/// Random.Range with ints excludes the upper bound, so the clip index runs from 0 to Length-1;
	/// the clip plays after a 0.1 second delay.
	/// </summary>
	public System.Collections.IEnumerator SitDown()
	{
			if (sound_on)
			{
				sitRiseSource.volume = sitVolume * monkMasterVolume;
				sitRiseSource.clip = sitClips[UnityEngine.Random.Range(0, sitClips.Length)];
				yield return new WaitForSeconds(0.1f);
				sitRiseSource.Play();
			}
			yield return null;
	}

	/// <summary>
	/// Shares sitRiseSource with SitDown, so rising cuts off any sit clip still playing.
	/// </summary>
	public void Rise()
	{
		if (sound_on)
		{
			sitRiseSource.clip = riseClips[UnityEngine.Random.Range(0, riseClips.Length)];
			sitRiseSource.volume = riseVolume * monkMasterVolume;
			sitRiseSource.Play();
		}
	}

	/// <summary>
	/// Uses its own temporary source, starts after 0.13 seconds and removes the source once the
	/// clip has had time to finish.
	/// </summary>
	public System.Collections.IEnumerator WinDance()
	{
			if (sound_on)
			{
				AudioSource audioSource = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
				audioSource.playOnAwake = false;
				audioSource.rolloffFactor = rolloff;
				audioSource.volume = winDanceVolume * monkMasterVolume;
				audioSource.pitch = 1f;
				audioSource.clip = danceClip;
				yield return new WaitForSeconds(0.13f);
				audioSource.Play();
				yield return new WaitForSeconds(audioSource.clip.length);
				UnityEngine.Object.Destroy(audioSource);
			}
			yield return null;
	}

	/// <summary>
	/// The shock sound starts at 0.6 seconds and the dying sound at 3.2 seconds. Both sources are
	/// destroyed only after the dying clip's length has passed. The shock volume is not multiplied
	/// by the master volume.
	/// </summary>
	public System.Collections.IEnumerator StartDying()
	{
			if (sound_on)
			{
				AudioSource shockSrc = null;
				AudioSource diesrc = null;
				shockSrc = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
				shockSrc.playOnAwake = false;
				shockSrc.clip = shockedClip;
				shockSrc.rolloffFactor = rolloff;
				shockSrc.volume = shockedVol;
				shockSrc.pitch = 1.05f;
				yield return new WaitForSeconds(0.6f);
				shockSrc.Play();
				diesrc = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
				diesrc.playOnAwake = false;
				diesrc.rolloffFactor = rolloff;
				diesrc.volume = dieVolume * monkMasterVolume;
				diesrc.pitch = 1f;
				diesrc.clip = dyingClip;
				yield return new WaitForSeconds(2.6f);
				diesrc.Play();
				yield return new WaitForSeconds(diesrc.clip.length);
				UnityEngine.Object.Destroy(shockSrc);
				UnityEngine.Object.Destroy(diesrc);
			}
			yield return null;
	}

	public void StartJumpingOutoffPortal()
	{
	}

	public void StartJumpingIntoPortal()
	{
	}

	/// <summary>
	/// Starts the coroutine by name so that StopBounce can stop it with StopCoroutine("Run").
	/// </summary>
	public void StartBounce()
	{
		if (sound_on)
		{
			StartCoroutine("Run");
		}
	}

	/// <summary>
	/// Stopping Run does not stop PlayStart, which runs as its own coroutine, so a start sound
	/// already playing finishes and still cleans up its source.
	/// </summary>
	public void StopBounce()
	{
		if (sound_on)
		{
			bouncing = false;
			StopCoroutine("Run");
		}
	}

	public System.Collections.IEnumerator Run()
	{
			StartCoroutine(PlayStart());
			yield return new WaitForSeconds(0.04f);
			bouncing = true;
			// i alternates 0, 1, 0, 1, so consecutive bounces use different entries of
			// bounceSources. This needs at least two sources.
			for (int i = 0; bouncing; i = (i + 1) % 2)
			{
				PlayBounce(i);
				// Range(0, 3) yields 0, 1 or 2, so a grunt joins roughly one bounce in three.
				if (UnityEngine.Random.Range(0, 3) == 0)
				{
					PlayGrunt();
				}
				// One bounce every 0.2 seconds, so about five per second until bouncing is
				// cleared.
				yield return new WaitForSeconds(0.2f);
			}
			yield return null;
	}

	/// <summary>
	/// Volume is random between 0.25 and 0.4, times 2.6, which gives 0.65 to 1.04. The top of that
	/// range is clamped to 1.
	/// </summary>
	private void PlayBounce(int index)
	{
		bounceSources[index].clip = bounceClips[UnityEngine.Random.Range(0, bounceClips.Length)];
		bounceSources[index].volume = UnityEngine.Random.Range(minBounceVol, maxBounceVol) * monkMasterVolume;
		bounceSources[index].pitch = UnityEngine.Random.Range(minBouncePitch, maxBouncePitch);
		bounceSources[index].Play();
	}

	/// <summary>
	/// Overwrites the clip on the single grunt source, so a new grunt cuts off any grunt still
	/// playing.
	/// </summary>
	private void PlayGrunt()
	{
		gruntSource.clip = gruntClips[UnityEngine.Random.Range(0, gruntClips.Length)];
		gruntSource.volume = UnityEngine.Random.Range(minGruntVol, maxGruntVol) * monkMasterVolume;
		gruntSource.pitch = UnityEngine.Random.Range(minGruntPitch, maxGruntPitch);
		gruntSource.Play();
	}

	/// <summary>
	/// Lives on a temporary source, so the start sound can overlap the first bounces that Run plays
	/// 0.04 seconds later.
	/// </summary>
	private System.Collections.IEnumerator PlayStart()
	{
			AudioSource audioSource = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
			audioSource.playOnAwake = false;
			audioSource.clip = startClip;
			audioSource.volume = UnityEngine.Random.Range(minStartVol, maxStartVol) * monkMasterVolume;
			audioSource.pitch = UnityEngine.Random.Range(minStartPitch, maxStartPitch);
			audioSource.Play();
			yield return new WaitForSeconds(audioSource.clip.length);
			UnityEngine.Object.Destroy(audioSource);
			yield return null;
	}

	public void Main()
	{
	}
}
