/*
 * Draws the in-level row of cube icons, the scrolling credits image and full-screen fades, with
 * each method meant to be called from OnGUI every frame. Start reads the localization and settings
 * components from the Settings object and builds one active and one inactive style for each scene
 * after scene 0. Start also places the credits image below the screen. The fade methods move
 * alphaOut up or alphaIn down by fadeSpeed and return true once they are complete. ShowCredits and
 * ShowEndCredits combine these fades with scrolling, so all of them share the alpha values across
 * calls until ResetValues or a completed sequence resets them.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class gui_level : MonoBehaviour
{
	public GUIStyle arrowIcon;

	public GUIStyle buddhaActive;

	public GUIStyle buddhaInactive;

	public GUIStyle levelIcon;

	public GUIStyle currentLevelIcon;

	public Texture2D karmaIcon;

	public Texture2D fadeOutTexture;

	public Texture2D restartFadeTexture;

	public float fadeSpeed;

	public Texture2D creditsTexture;

	private GUIStyle res;

	public int drawDepth;

	private GUIStyle restart_big;

	/// <summary>
	/// Rises from 0 to 1 during FadeOut; alphaIn falls from 1 to 0 during FadeIn.
	/// </summary>
	private float alphaOut;

	private float alphaIn;

	/// <summary>
	/// Index level-1 holds the style for scene level; only the loaded scene gets its active style
	/// here.
	/// </summary>
	private GUIStyle[] cube_icons;

	private GUIStyle[] inactive_icons;

	private GUIStyle cube_level;

	private UnityScript.Lang.Array cube_notlevel;

	private Rect screenRect;

	private localization_reader script_localization;

	private audio_PersistentSounds script_persistentSounds;

	private gui_store script_settings;

	private Rect credits_rect;

	private bool credits_clicked;

	private bool credits_done;

	private bool credits_fadingIn;

	private bool credits_fadedOut;

	/// <summary>
	/// Step of the ShowEndCredits sequence, 0 to 4.
	/// </summary>
	private int credits_state;

	/// <summary>
	/// Time of the last scroll step, so that several OnGUI calls in one frame scroll the image only
	/// once.
	/// </summary>
	public float last_time;

	public int last_state;

	public gui_level()
	{
		fadeSpeed = 0.45f;
		drawDepth = -1000;
		alphaOut = 0f;
		alphaIn = 1f;
		cube_icons = null;
		inactive_icons = null;
		// Overshoots the screen by 20 pixels on each side so the fade box covers the edges.
		screenRect = new Rect(-20f, -20f, checked((float)(Screen.width + 40)), checked((float)(Screen.height + 40)));
		script_localization = null;
		script_persistentSounds = null;
		script_settings = null;
		credits_clicked = false;
		credits_done = false;
		credits_fadingIn = false;
		credits_fadedOut = false;
		credits_state = 0;
		last_time = 0f;
		last_state = -1;
	}

	public virtual void Start()
	{
		GameObject settingsObject = GameObject.Find("Settings");
		if (settingsObject)
		{
			script_settings = (gui_store)settingsObject.GetComponent(typeof(gui_store));
			script_localization = (localization_reader)settingsObject.GetComponent(typeof(localization_reader));
			restart_big = LoadGUIStyle((string)RuntimeServices.Coerce(script_localization.GetIcon("restart_big_normal"), typeof(string)), (string)RuntimeServices.Coerce(script_localization.GetIcon("restart_big_hover"), typeof(string)));
			// Scene 0 has no cube, so with 5 scenes these arrays hold 4 entries.
			cube_icons = new GUIStyle[checked(Application.levelCount - 1)];
			inactive_icons = new GUIStyle[cube_icons.Length];
			for (int level = 1; level < Application.levelCount; level = checked(level + 1))
			{
				// The cube entry is indexed by the keys active, hover and inactive, and each value
				// is coerced to a Resources path.
				object cube = script_localization.GetCube(checked(level - 1));
				GUIStyle activeStyle = LoadGUIStyle((string)RuntimeServices.Coerce(RuntimeServices.GetSlice(cube, string.Empty, new object[] { "active" }), typeof(string)), (string)RuntimeServices.Coerce(RuntimeServices.GetSlice(cube, string.Empty, new object[] { "hover" }), typeof(string)));
				GUIStyle inactiveStyle = LoadGUIStyle((string)RuntimeServices.Coerce(RuntimeServices.GetSlice(cube, string.Empty, new object[] { "inactive" }), typeof(string)), string.Empty);
				if (level == Application.loadedLevel)
				{
					cube_icons[RuntimeServices.NormalizeArrayIndex(cube_icons, checked(level - 1))] = activeStyle;
				}
				else
				{
					cube_icons[RuntimeServices.NormalizeArrayIndex(cube_icons, checked(level - 1))] = inactiveStyle;
				}
				inactive_icons[RuntimeServices.NormalizeArrayIndex(inactive_icons, checked(level - 1))] = inactiveStyle;
			}
		}
		GameObject soundsObject = GameObject.Find("audio_PersistentSounds");
		if (soundsObject)
		{
			script_persistentSounds = (audio_PersistentSounds)soundsObject.GetComponent(typeof(audio_PersistentSounds));
		}
		// Centres the credits horizontally and starts them with their top at the bottom edge of
		// the screen.
		int creditsX = checked(Screen.width / 2 - creditsTexture.width / 2);
		credits_rect = new Rect(creditsX, Screen.height, creditsTexture.width, creditsTexture.height);
	}

	public virtual void ResetValues()
	{
		credits_state = 0;
		alphaOut = 0f;
		alphaIn = 1f;
		credits_clicked = false;
		credits_done = false;
		credits_fadingIn = false;
		credits_fadedOut = false;
		// Puts the image back below the screen so the next run scrolls in from the bottom.
		credits_rect.y = Screen.height;
	}

	public virtual void LevelHUD()
	{
		if (!(cube_icons == null))
		{
			for (int level = 1; level < Application.levelCount; level = checked(level + 1))
			{
				GUIStyle style = cube_icons[RuntimeServices.NormalizeArrayIndex(cube_icons, checked(level - 1))];
				if (level == Application.loadedLevel)
				{
					// Cube n sits at x (n-1)*60 and its arrow at n*60-30; for example, the cube
					// for scene 2 is at 60 and its arrow at 90. Only the current cube is a button.
					if (GUI.Button(GetHUDRect(style, checked((float)(level * 60 - 60))), string.Empty, style))
					{
						// The flag is set before the reload so the reloaded scene can read that it
						// was a restart.
						script_settings.levelRestarted = true;
						if (script_persistentSounds)
						{
							script_persistentSounds.StartCoroutine_Auto(script_persistentSounds.PlayRestartSound());
						}
						Application.LoadLevel(level);
					}
				}
				else
				{
					GUI.Box(GetHUDRect(style, checked((float)(level * 60 - 60))), string.Empty, style);
				}
				GUI.Box(GetHUDRect(arrowIcon, checked((float)(level * 60 - 30))), string.Empty, arrowIcon);
			}
			// The buddha follows the last arrow at (levelCount-1)*60; it stays inactive here and
			// is active in GameFinishedHUD.
			GUI.Box(GetHUDRect(buddhaInactive, checked((float)(Application.levelCount * 60 - 60))), string.Empty, buddhaInactive);
		}
	}

	public virtual void GameFinishedHUD()
	{
		if (!(cube_icons == null))
		{
			for (int level = 1; level < Application.levelCount; level = checked(level + 1))
			{
				GUIStyle style = inactive_icons[RuntimeServices.NormalizeArrayIndex(inactive_icons, checked(level - 1))];
				// The button result is ignored, so clicks on these cubes do nothing.
				GUI.Button(GetHUDRect(style, checked((float)(level * 60 - 60))), string.Empty, style);
				GUI.Box(GetHUDRect(arrowIcon, checked((float)(level * 60 - 30))), string.Empty, arrowIcon);
			}
			GUI.Box(GetHUDRect(buddhaActive, checked((float)(Application.levelCount * 60 - 60))), string.Empty, buddhaActive);
		}
	}

	public virtual bool ShowCredits()
	{
		// Fading out keeps being drawn until fading in starts.
		if (!credits_fadingIn)
		{
			credits_fadedOut = FadeOut(true);
		}
		// Scrolls about 100 pixels a second, smoothed.
		if (!(Time.time == last_time))
		{
			credits_rect.y -= 100f * Time.smoothDeltaTime;
			last_time = Time.time;
		}
		if (!credits_fadingIn)
		{
			GUI.Label(credits_rect, creditsTexture);
		}
		// Clicks count only once the screen is fully covered.
		if (credits_fadedOut && !credits_clicked)
		{
			credits_clicked = Input.GetMouseButtonUp(0);
		}
		if (!credits_done)
		{
			// Done once the bottom of the image has passed the top of the screen, meaning y is
			// below minus its height.
			credits_done = credits_rect.y < (float)creditsTexture.height * -1f;
		}
		credits_fadingIn = (credits_clicked || credits_done) && credits_fadedOut;
		if (credits_fadingIn && FadeIn(true))
		{
			credits_rect.y = Screen.height;
			credits_clicked = false;
			credits_done = false;
			alphaOut = 0f;
			alphaIn = 1f;
			// Scroll and alphas are reset so the next call starts a fresh run.
			return true;
		}
		return false;
	}

	public virtual bool ShowEndCredits()
	{
		// Steps: 0 resets, 1 fades out, 2 scrolls behind the full cover until the end or a click,
		// 3 fades in, and 4 fades out to fadeOutTexture before returning true.
		switch (credits_state)
		{
		case 0:
			ResetValues();
			credits_state = checked(credits_state + 1);
			break;
		case 1:
			if (FadeOut(true))
			{
				credits_state = checked(credits_state + 1);
			}
			break;
		case 2:
			// Alpha is already 1 here, so this call only redraws the cover behind the scrolling
			// image.
			FadeOut(true);
			if (!(Time.time == last_time))
			{
				credits_rect.y -= 100f * Time.smoothDeltaTime;
				last_time = Time.time;
				if (credits_rect.y < (float)creditsTexture.height * -1f || Input.GetMouseButtonUp(0))
				{
					credits_state = checked(credits_state + 1);
				}
			}
			GUI.Label(credits_rect, creditsTexture);
			break;
		case 3:
			if (FadeIn(true))
			{
				credits_state = checked(credits_state + 1);
				// alphaOut goes back to 0 so step 4 fades out again from clear, this time with
				// fadeOutTexture.
				alphaOut = 0f;
			}
			break;
		case 4:
			if (FadeOut(false))
			{
				return true;
			}
			break;
		}
		return false;
	}

	private Rect GetHUDRect(GUIStyle style, float x)
	{
		return GetHUDRect(style.normal.background, x);
	}

	private Rect GetHUDRect(Texture2D image, float x)
	{
		return new Rect(x, 0f, (float)image.width, (float)image.height);
	}

	/// <summary>
	/// After the fade, draws restartFadeTexture and a centred restart button. Returns true on a
	/// click, or right after the fade if no restart style was loaded because Settings was missing.
	/// </summary>
	public virtual bool FadeOutRestart()
	{
		if (FadeOut(true))
		{
			if (restart_big == null)
			{
				return true;
			}
			GUI.Box(screenRect, restartFadeTexture);
			// The button is half the screen wide and keeps the image's aspect: a 256x128 image on
			// an 800x600 screen gives 400x200 at left 200 and top 200.
			float aspect = (0f + (float)restart_big.normal.background.height) / (float)restart_big.normal.background.width;
			float buttonWidth = Screen.width / 2;
			float buttonHeight = buttonWidth * aspect;
			int left = checked((int)(0.5f * (Screen.width - buttonWidth)));
			int top = checked((int)(0.5f * (Screen.height - buttonHeight)));
			if (GUI.Button(new Rect(left, top, buttonWidth, buttonHeight), string.Empty, restart_big))
			{
				return true;
			}
		}
		return false;
	}

	public virtual bool FadeOut(Texture2D texture)
	{
		// Recomputed on each call so that changes in resolution are followed.
		screenRect = new Rect(-20f, -20f, checked((float)(Screen.width + 40)), checked((float)(Screen.height + 40)));
		if (alphaOut < 1f)
		{
			// With fadeSpeed 0.45 a fade-out takes about 2.2 seconds; a fade-in, at 0.9 of that
			// rate, takes about 2.5 seconds.
			alphaOut += 1f * fadeSpeed * Time.deltaTime;
			if (alphaOut > 1f)
			{
				alphaOut = 1f;
			}
		}
		Color color = GUI.color;
		color.a = alphaOut;
		GUI.color = color;
		// The low depth of -1000 draws the fade over GUI from scripts with a higher depth.
		GUI.depth = drawDepth;
		GUI.Box(screenRect, texture);
		// The exact comparison holds because the value is clamped to 1.
		return alphaOut == 1f;
	}

	public virtual bool FadeOut(bool restart)
	{
		if (restart)
		{
			// With restart set, the box is drawn with no image.
			return FadeOut((Texture2D)null);
		}
		return FadeOut(fadeOutTexture);
	}

	public virtual bool FadeIn(Texture2D texture)
	{
		screenRect = new Rect(-20f, -20f, checked((float)(Screen.width + 40)), checked((float)(Screen.height + 40)));
		if (alphaIn > 0f)
		{
			alphaIn -= 0.9f * fadeSpeed * Time.deltaTime;
			if (alphaIn < 0f)
			{
				alphaIn = 0f;
			}
		}
		Color color = GUI.color;
		color.a = alphaIn;
		GUI.color = color;
		GUI.depth = drawDepth;
		GUI.Box(screenRect, texture);
		return alphaIn == 0f;
	}

	public virtual bool FadeIn(bool restart)
	{
		if (restart)
		{
			return FadeIn((Texture2D)null);
		}
		return FadeIn(fadeOutTexture);
	}

	/// <summary>
	/// Draws the cover at full opacity without moving either alpha, using the screenRect from the
	/// last fade.
	/// </summary>
	public virtual void FillScreen(bool restart)
	{
		Color color = GUI.color;
		color.a = 1f;
		GUI.color = color;
		GUI.depth = drawDepth;
		if (restart)
		{
			GUI.Box(screenRect, (Texture2D)null);
		}
		else
		{
			GUI.Box(screenRect, fadeOutTexture);
		}
	}

	public virtual GUIStyle LoadGUIStyle(string normal_path, string hover_path)
	{
		GUIStyle style = new GUIStyle();
		// A null or empty path leaves that state without a background, so inactive styles have no
		// hover image.
		if (normal_path != null && normal_path != string.Empty)
		{
			style.normal.background = (Texture2D)UnityEngine.Object.Instantiate(Resources.Load(normal_path));
		}
		if (hover_path != null && hover_path != string.Empty)
		{
			style.hover.background = (Texture2D)UnityEngine.Object.Instantiate(Resources.Load(hover_path));
		}
		return style;
	}

	public virtual void Main()
	{
	}
}
