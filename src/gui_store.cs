/*
 * Holds the shared settings and one-time flags that other scripts read and write; each starts true
 * except levelRestarted, and Awake keeps the object alive across scene loads.
 */
using System;
using UnityEngine;

[Serializable]
public class gui_store : MonoBehaviour
{
	public bool showSpeechBubbles;

	public bool showGateSpeechBubble;

	public bool levelRestarted;

	public bool music_on;

	public bool sound_on;

	public bool shadows_on;

	public bool play_credits_theme;

	public bool first_time_start;

	public gui_store()
	{
		showSpeechBubbles = true;
		showGateSpeechBubble = true;
		levelRestarted = false;
		music_on = true;
		sound_on = true;
		shadows_on = true;
		play_credits_theme = true;
		first_time_start = true;
	}

	public void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad( gameObject);
	}

	public void Main()
	{
	}
}
