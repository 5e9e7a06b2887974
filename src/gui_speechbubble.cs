/*
 * Shows a series of localized speech-bubble textures beside the player one at a time, plus a
 * separate gate bubble. Each bubble fades in, then a mouse release dismisses it and plays a sound;
 * ShowBubbles moves index forward until the last bubble is dismissed.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class gui_speechbubble : MonoBehaviour
{
	public GUIStyle myStyle;

	public int index;

	private localization_reader script_localization = null;

	private object language;

	private Texture2D[] bubbles;

	private Texture2D gate_bubble;

	private float bubble_scale;

	private audio_PersistentSounds script_sound = null;

	public float next_time;

	public gui_speechbubble()
	{
	}

	public void Start()
	{
		GameObject settingsObject = GameObject.Find( "Settings" );
		// Without a Settings object nothing is loaded, and ShowBubbles reports the series as
		// finished.
		if ( (bool) settingsObject )
		{
			script_localization = ( localization_reader) settingsObject.GetComponent( typeof( localization_reader ) );
			UnityScript.Lang.Array bubbleNames = script_localization.GetBubbles();

			this.bubbles = new Texture2D[bubbleNames.length];

			for ( int i = 0; i < bubbleNames.length; i = checked( i + 1 ) )
			{
				Texture2D bubble = (Texture2D) Texture2D.Instantiate( Resources.Load( (string) RuntimeServices.Coerce( bubbleNames[i], typeof( string ) ) ) );

				bubbles[RuntimeServices.NormalizeArrayIndex( bubbles, i )] = bubble;
			}

			GameObject soundsObject = GameObject.Find( "audio_PersistentSounds" );

			script_sound = (audio_PersistentSounds) soundsObject.GetComponent( typeof( audio_PersistentSounds ) );

			gate_bubble = (Texture2D) Texture2D.Instantiate( Resources.Load( (string) RuntimeServices.Coerce( script_localization.GetIcon( "gate_bubble" ), typeof( string ) ) ) );
		}
	}

	public int CurrentBubbleIndex()
	{
		return index;
	}

	public bool ShowGateBubble(Vector3 player_position)
	{
		return ShowBubble( gate_bubble, player_position );
	}

	public bool ShowBubble( Texture2D bubble, Vector3 player_position)
	{
		Vector2 screenPoint = Camera.main.WorldToScreenPoint( player_position );
		GUIStyle bubbleStyle = new GUIStyle();
		bubbleStyle.normal.background = bubble;
		// WorldToScreenPoint counts y from the bottom and GUI counts from the top, so y is
		// flipped. The bubble sits 40 pixels right of the player with its bottom 20 pixels above,
		// and it is pushed left if it would cross the right edge.
		Rect screenRect = new Rect( screenPoint.x + 40f, (float) Screen.height - screenPoint.y - (float) bubble.height - 20f, (float) bubble.width, (float) bubble.height );
		if ( screenRect.xMax > (float) Screen.width )
		{
			screenRect.x = (float) Screen.width - screenRect.width;
		}
		// bubble_scale is the fade-in opacity and rises by 0.8 per second, so a bubble takes about
		// 1.25 seconds to appear; clicks are ignored until then.
		if ( bubble_scale < 1f )
		{
			Color color = GUI.color;

			color.a = bubble_scale;

			GUI.color = color;

			GUI.Button( screenRect, string.Empty, bubbleStyle );

			bubble_scale += 0.8f * Time.deltaTime;
			if ( !(bubble_scale < 1f) )
			{
				Color color3 = GUI.color;

				color3.a = 1f;

				GUI.color = color3;

				next_time = Time.time + 0f;
			}

			return false;
		}
		if ( Time.time < next_time )
		{
			GUI.Button( screenRect, string.Empty, bubbleStyle );

			return false;
		}
		GUI.Button( screenRect, string.Empty, bubbleStyle );

		// A mouse release anywhere dismisses the bubble; resetting bubble_scale makes the next
		// bubble fade in again.
		if ( Input.GetMouseButtonUp( 0 ) )
		{
			bubble_scale = 0f;

			script_sound.SpeechBubble();

			return true;
		}

		return false;
	}

	public bool ShowBubbles(Vector3 player_position)
	{
		if ( !(bool) script_localization )
		{
			return true;
		}
		else if ( index < bubbles.Length )
		{
			Texture2D bubble = bubbles[RuntimeServices.NormalizeArrayIndex(bubbles,index)];
			if ( ShowBubble( bubble, player_position ) )
			{
				index = checked( index + 1 );

				// True only when the last bubble has just been dismissed.
				return index == bubbles.Length;
			}

			return false;
		}

		return true;
	}

	public void Main()
	{
	}
}
