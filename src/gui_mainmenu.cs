/*
 * Drives the title screen's immediate-mode GUI as a state machine held in the menu field. Each
 * frame OnGUI draws the title and the language flags, then either draws the main or options menu,
 * slides between them, shows the credits, or fades to white and loads the game scene. Start finds
 * or creates the persistent audio and settings objects, builds the button styles from paths given
 * by the localization component, and starts a looping intro animation. SetGUIItems runs again
 * whenever the language changes, because the button and flag styles are rebuilt from the new
 * language's resource paths. Settings toggles are written straight into the shared settings
 * component.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityScript.Lang;

[Serializable, RequireComponent(typeof(localization_reader))]
public class gui_mainmenu : MonoBehaviour
{
	public Texture2D title;

	public Texture2D anim;

	public GUIStyle back;

	/// <summary>
	/// When zero, the row counter in ShowBackground is already one after its first increment and
	/// never equals zero, so all flags stay in one row.
	/// </summary>
	public int max_flags_per_row = 0;

	public GameObject settingsPrefab = null;

	public GameObject audioPrefab = null;

	public Texture2D whiteOutTexture = null;

	/// <summary>
	/// Alpha added per second by FadeOut; at 0.45 the white-out takes about 2.2 seconds.
	/// </summary>
	public float fadeSpeed = 0.45f;

	/// <summary>
	/// Y position of the title; the menu items stack below it.
	/// </summary>
	private int start_height = 40;

	/// <summary>
	/// Pixels per second that splitX moves during a slide between the main and options menus.
	/// </summary>
	private float menu_speed = 450;

	/// <summary>
	/// Maps each language name to its flag GUIStyle; SetGUIItems rebuilds it.
	/// </summary>
	private Hashtable gui_flags;

	private GUIStyle credits;

	private GUIStyle options;

	private GUIStyle start;

	private GUIStyle sound_on;

	private GUIStyle sound_off;

	private GUIStyle music_on;

	private GUIStyle music_off;

	private GUIStyle shadows_on;

	private GUIStyle shadows_off;

	private GUIStyle main_menu;

	private intro_AnimationControl script_animationControl = null;

	private audio_PersistentSounds script_persistentSounds = null;

	private localization_reader script_localization = null;

	private gui_store script_settings = null;

	private gui_level script_gui = null;

	private string current_lang;

	/// <summary>
	/// Flag style of the current language, whose normal and hover textures ToggleFlag swaps.
	/// </summary>
	private GUIStyle selected_style;

	private float alphaOut = 0f;

	private Rect screenRect;

	/// <summary>
	/// Horizontal offset of the outgoing menu during a slide; it runs from 0 down to minus the
	/// screen width.
	/// </summary>
	private float splitX = 0;

	private MenuItems menu = MenuItems.intro;

	public gui_mainmenu()
	{
	}

	public void Start()
	{
		// Reuses the audio object if the scene already has one; otherwise it instantiates the
		// prefab and gives it the name that later Find calls search for.
		GameObject soundsObject = GameObject.Find( "audio_PersistentSounds" );
		if ( !soundsObject )
		{
			soundsObject = (GameObject) GameObject.Instantiate( audioPrefab );

			soundsObject.name = "audio_PersistentSounds";
		}

		script_persistentSounds = ( audio_PersistentSounds) soundsObject.GetComponent( typeof( audio_PersistentSounds ) );

		// Same find-or-create step for the settings object; gui_store calls DontDestroyOnLoad, so
		// on a later visit to this scene the existing Settings object is found instead of a second
		// one being made.
		GameObject settingsObject = GameObject.Find( "Settings" );
		if ( !settingsObject )
		{
			settingsObject = (GameObject) GameObject.Instantiate( settingsPrefab );

			settingsObject.name = "Settings";
		}

		script_localization = ( localization_reader) settingsObject.GetComponent( typeof( localization_reader ) );

		script_settings = ( gui_store) settingsObject.GetComponent( typeof( gui_store ) );

		// gui_level must sit on this same GameObject; it provides the fade-in and the credits.
		script_gui = ( gui_level) GetComponent( typeof( gui_level ) );

		// Must follow the settings lookup, because the styles come from script_localization.
		SetGUIItems();

		script_persistentSounds.PlayIntroTheme();

		GameObject introScene = GameObject.Find( "IntroScene" );

		script_animationControl = ( intro_AnimationControl) introScene.GetComponent( typeof( intro_AnimationControl ) );

		script_animationControl.Init();

		// Passing IntroAnimationDone as the completion callback restarts the animation each time
		// it ends, so it loops.
		script_animationControl.StartCoroutine_Auto( script_animationControl.StartAnimation( new CompilerGenerated.fc(IntroAnimationDone) ) );
		// On first launch the menu appears at once; on later returns to this scene it starts in
		// the intro state, which fades in first.
		if ( script_settings.first_time_start )
		{
			menu = MenuItems.main;

			script_settings.first_time_start = false;
		}
		else
		{
			menu = MenuItems.intro;
		}

		// Padded by 20 pixels on every side so the white-out box covers the whole screen.
		screenRect = checked( new Rect(-20f, -20f, (float) (Screen.width + 40), (float) (Screen.height + 40) ) );
	}

	public void IntroAnimationDone()
	{
		script_animationControl.Init();

		script_animationControl.StartCoroutine_Auto( script_animationControl.StartAnimation( new CompilerGenerated.fc(IntroAnimationDone) ) );
	}

	public void OnGUI()
	{
		Action<float> showMainMenu = ShowMainMenu;

		Action<float> showOptionsMenu = ShowOptionsMenu;

		// The title and flags are drawn in every state, except that the flags are hidden during
		// the credits.
		ShowBackground( menu != MenuItems.credits );
		switch ( menu)
		{
		case MenuItems.intro:
			{
				// FadeIn is called every frame until it returns true; the menu drawn meanwhile
				// ignores clicks, because ShowMenu only reports a click when its menu type matches
				// the current state.
				if ( script_gui.FadeIn( false ) )
				{
					script_gui.ResetValues();

					menu = MenuItems.main;
				}

				showMainMenu.Invoke( (float) 0);

				break;
			}
		case MenuItems.main:
			showMainMenu.Invoke( (float) 0);

			break;
		case MenuItems.options:
			showOptionsMenu.Invoke( (float) 0);

			break;
		// Both menus move left together, with the options menu one screen width to the right. At
		// width 900 and 450 pixels per second the slide takes 2 seconds, and neither menu takes
		// clicks until it ends.
		case MenuItems.main_out:
			showMainMenu.Invoke( splitX);

			showOptionsMenu.Invoke( splitX + Screen.width );

			splitX -= menu_speed * Time.deltaTime;

			// Once the offset reaches minus the screen width, the incoming menu sits at x 0, so
			// the state switches and the offset resets for the next slide.
			if ( !(splitX > Screen.width * -1) )
			{
				menu = MenuItems.options;
				splitX = 0;
			}

			break;

		// Mirror of main_out: the options menu slides out to the left while the main menu follows
		// from the right.
		case MenuItems.options_out:
			showOptionsMenu.Invoke( splitX );

			showMainMenu.Invoke( splitX + Screen.width );

			splitX -= menu_speed * Time.deltaTime;

			if ( !(splitX > Screen.width * -1) )
			{
				menu = MenuItems.main;

				splitX = 0;
			}

			break;
		case MenuItems.start_game:
			showMainMenu.Invoke( (float) 0 );

			// The main menu stays under the white-out; the intro sounds are stopped and scene
			// index 1 is loaded only when FadeOut reports full opacity.
			if ( FadeOut() )
			{
				script_persistentSounds.StartCoroutine_Auto( script_persistentSounds.StopIntroTheme() );

				script_persistentSounds.StartCoroutine_Auto( script_persistentSounds.StopAnimationSounds() );

				script_settings.play_credits_theme = true;

				SceneManager.LoadScene( 1 );
			}

			break;
		case MenuItems.credits:
			if ( script_gui.ShowCredits() )
			{
				menu = MenuItems.main;
			}

			break;
		}
	}

	/// <summary>
	/// Each icon key gives a normal and a hover resource path, and LoadGUIStyle turns each pair
	/// into a button style for the current language.
	/// </summary>
	public void SetGUIItems()
	{
		start = LoadGUIStyle( (string) RuntimeServices.Coerce( script_localization.GetIcon( "start_normal" ), typeof( string ) ), (string) RuntimeServices.Coerce( script_localization.GetIcon( "start_hover" ), typeof( string ) ) );

		options = LoadGUIStyle( (string) RuntimeServices.Coerce( script_localization.GetIcon( "settings_normal" ), typeof( string ) ), (string) RuntimeServices.Coerce( script_localization.GetIcon( "settings_hover" ), typeof( string ) ) );

		credits = LoadGUIStyle( (string) RuntimeServices.Coerce( script_localization.GetIcon( "credits_normal" ), typeof( string ) ), (string) RuntimeServices.Coerce( script_localization.GetIcon( "credits_hover" ), typeof( string ) ) );

		sound_on = LoadGUIStyle( (string) RuntimeServices.Coerce( script_localization.GetIcon( "sound_on_normal" ), typeof( string ) ), (string) RuntimeServices.Coerce( script_localization.GetIcon( "sound_on_hover" ), typeof( string ) ) );

		sound_off = LoadGUIStyle( (string) RuntimeServices.Coerce( script_localization.GetIcon( "sound_off_normal" ), typeof( string ) ), (string) RuntimeServices.Coerce( script_localization.GetIcon( "sound_off_hover" ), typeof( string ) ) );

		music_on = LoadGUIStyle(( string) RuntimeServices.Coerce( script_localization.GetIcon( "music_on_normal" ), typeof( string ) ), ( string) RuntimeServices.Coerce( script_localization.GetIcon( "music_on_hover" ), typeof( string ) ) );

		music_off = LoadGUIStyle( (string) RuntimeServices.Coerce( script_localization.GetIcon( "music_off_normal" ), typeof( string ) ), (string) RuntimeServices.Coerce( script_localization.GetIcon( "music_off_hover" ), typeof( string ) ) );

		shadows_on = LoadGUIStyle( (string) RuntimeServices.Coerce( script_localization.GetIcon( "shadows_on_normal" ), typeof( string ) ), (string) RuntimeServices.Coerce( script_localization.GetIcon( "shadows_on_hover" ), typeof( string ) ) );

		shadows_off = LoadGUIStyle( (string) RuntimeServices.Coerce( script_localization.GetIcon( "shadows_off_normal" ), typeof( string ) ), (string) RuntimeServices.Coerce( script_localization.GetIcon( "shadows_off_hover" ), typeof( string ) ) );

		main_menu = LoadGUIStyle( (string) RuntimeServices.Coerce( script_localization.GetIcon( "main_menu_normal" ), typeof( string ) ), (string) RuntimeServices.Coerce( script_localization.GetIcon( "main_menu_hover" ), typeof( string ) ) );

		// A new table is assigned here, so a loop that is enumerating the previous table, as in
		// ShowBackground, goes on through the old one.
		gui_flags = new Boo.Lang.Hash();

		// Keys are language names; each value is indexed by "active", "normal" or "hover" to get a
		// flag texture path.
		Hashtable flags = script_localization.GetFlags();

		current_lang = script_localization.GetCurrentLanguageName();

		DictionaryEntry dictionaryEntry;

		GUIStyle flagStyle;

		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator( flags );
		while ( enumerator.MoveNext() )
		{
			dictionaryEntry = (DictionaryEntry) enumerator.Current;

			flagStyle = null;
			// The current language's flag uses its "active" texture for both states; the other
			// flags get separate normal and hover textures.
			if ( RuntimeServices.EqualityOperator( dictionaryEntry.Key, current_lang ) )
			{
				flagStyle = LoadGUIStyle( (string) RuntimeServices.Coerce( RuntimeServices.GetSlice( dictionaryEntry, "Value", new object[] { "active" } ), typeof( string ) ), (string) RuntimeServices.Coerce( RuntimeServices.GetSlice( dictionaryEntry, "Value", new object[] { "active" } ), typeof( string ) ) );
			}
			else
			{
				flagStyle = LoadGUIStyle( (string) RuntimeServices.Coerce( RuntimeServices.GetSlice( dictionaryEntry, "Value", new object[] { "normal" } ), typeof( string ) ), (string) RuntimeServices.Coerce( RuntimeServices.GetSlice( dictionaryEntry, "Value", new object[] { "hover" } ), typeof( string ) ) );
			}

			flagStyle.name = (string) RuntimeServices.Coerce( dictionaryEntry.Key, typeof( string ) );

			gui_flags[dictionaryEntry.Key] = flagStyle;
			// The current language's style becomes selected_style, so the next flag click can swap
			// it back.
			if ( RuntimeServices.EqualityOperator( dictionaryEntry.Key, current_lang ) )
			{
				selected_style = flagStyle;

				ToggleFlag(flagStyle );
			}
		}
	}

	/// <summary>
	/// Swaps the normal and hover backgrounds in place; a second call restores the style.
	/// </summary>
	private void ToggleFlag(GUIStyle style)
	{
		Texture2D background = style.normal.background;

		style.normal.background = style.hover.background;

		style.hover.background = background;
	}

	private void ShowBackground(bool showFlags)
	{
		CenterLabel( start_height, title );
		if ( showFlags )
		{
			// Flags are laid out leftwards from the right edge: each flag's width is subtracted
			// before its rect is made. At width 800 with 64-pixel flags, x is 736, then 672, and
			// so on.
			float flagX = Screen.width;
			float flagY = 0;
			float rowHeight = 0;

			int flagsInRow = 0;

			DictionaryEntry dictionaryEntry;

			string language;

			GUIStyle flagStyle ;

			Rect flagRect;

			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator( gui_flags );
			while ( enumerator.MoveNext() )
			{
				dictionaryEntry = (DictionaryEntry) enumerator.Current;

				language = (string) RuntimeServices.Coerce( dictionaryEntry.Key, typeof( string ) );

				flagStyle = (GUIStyle) RuntimeServices.Coerce( dictionaryEntry.Value, typeof( GUIStyle ) );

				flagX -= flagStyle.normal.background.width;

				flagRect = new Rect( flagX, flagY, (float) flagStyle.normal.background.width, (float) flagStyle.normal.background.height );

				rowHeight = Mathf.Max( (float) flagStyle.normal.background.height, rowHeight );

				flagsInRow = checked( flagsInRow + 1 );
				// After max_flags_per_row flags, the next row starts again at the right edge,
				// lowered by the tallest flag seen so far plus 2 pixels.
				if ( flagsInRow == max_flags_per_row )
				{
					flagsInRow = 0;

					flagY += rowHeight + 2;

					flagX = Screen.width;
				}
				// On a click it switches the language, swaps the old and new flag textures, then
				// rebuilds every style for the new language.
				if ( GUI.Button( flagRect, string.Empty, flagStyle ) )
				{
					script_localization.SetLanguage( language );

					script_persistentSounds.PlayClick();

					ToggleFlag( selected_style );

					ToggleFlag( flagStyle );

					selected_style = flagStyle;

					current_lang = language;

					SetGUIItems();
				}
			}
		}
	}

	/// <summary>
	/// Index 0 is the title texture, so ShowMenu reports 1 for start, 2 for options and 3 for
	/// credits.
	/// </summary>
	private void ShowMainMenu( float left )
	{
		int clicked = ShowMenu( left, new object[4]
		{
			title,
			start,
			options,
			credits
		}, MenuItems.main);
		if ( clicked != -1 )
		{
			script_persistentSounds.PlayClick();
		}
		switch ( clicked)
		{
		case 1:
			menu = MenuItems.start_game;

			break;
		case 2:
			menu =MenuItems.main_out;

			break;
		case 3:
			script_gui.ResetValues();

			menu = MenuItems.credits;

			break;
		}
	}

	private void ShowOptionsMenu( float left )
	{
		// Slots 1 to 3 hold each setting's "on" style, which is replaced by the "off" style when
		// that setting is false, so each button shows the current state.
		object[] items = new object[5]
		{
			title,

			sound_on,

			music_on,

			shadows_on,

			main_menu
		};

		if ( !script_settings.sound_on )
		{
			items[1] = sound_off;
		}

		if ( !script_settings.music_on )
		{
			items[2] = music_off;
		}

		if ( !script_settings.shadows_on )
		{
			items[3] = shadows_off;
		}

		int clicked = ShowMenu( left, items, MenuItems.options );

		if ( clicked != -1 )
		{
			script_persistentSounds.PlayClick();
		}

		// Sound and music changes are passed to the audio object at once through UpdateSettings.
		switch ( clicked)
		{
		case 1:
			script_settings.sound_on = !script_settings.sound_on;

			script_persistentSounds.UpdateSettings();

			break;
		case 2:
			script_settings.music_on = !script_settings.music_on;

			script_persistentSounds.UpdateSettings();

			break;
		case 3:
			script_settings.shadows_on = !script_settings.shadows_on;

			break;
		default:
			// The last slot, main_menu, starts the slide back to the main menu.
			if ( clicked == items.Length - 1 )
			{
				menu = MenuItems.options_out;
			}

			break;
		}
	}

	/// <summary>
	/// Draws the items down the centre of a group shifted by left and returns the clicked index, or
	/// -1 if nothing was clicked. A click counts only when m_type equals the current state.
	/// </summary>
	private int ShowMenu(float left, object[] items, MenuItems m_type)
	{
		// Opacity falls with distance from the centre: at width 800, left -200 gives 0.75 and left
		// -800 gives 0. This alpha stays set on GUI.color after the method returns.
		float alpha = ( (float) Screen.width - Mathf.Abs( left ) ) / (float) Screen.width;

		Color color = GUI.color;

		color.a = alpha;

		GUI.color = color;

		float y = start_height;

		int result = -1;

		object o;

		GUI.BeginGroup( new Rect( left, (float) 0, (float) Screen.width, (float) Screen.height ) );

		for ( int i = 0; i < items.Length; i++ )
		{
			o = items[RuntimeServices.NormalizeArrayIndex( items, i )];

			// GUIStyle items are drawn as buttons; any other item, here the title Texture2D, only
			// takes up vertical space, since ShowBackground already draws the title.
			if ( RuntimeServices.EqualityOperator( o.GetType(), typeof( GUIStyle ) ) )
			{
				if ( CenterButton( y, (GUIStyle) RuntimeServices.Coerce( o, typeof( GUIStyle ) ) ) && m_type == menu )
				{
					result = i;
				}

				// Each item moves y down by its background height plus a 2-pixel gap.
				y = RuntimeServices.UnboxSingle( RuntimeServices.InvokeBinaryOperator( "op_Addition", y, RuntimeServices.InvokeBinaryOperator( "op_Addition", RuntimeServices.GetProperty( RuntimeServices.GetProperty( RuntimeServices.GetProperty( o, "normal" ), "background" ), "height" ), 2 ) ) );
			}
			else
			{
				y = RuntimeServices.UnboxSingle( RuntimeServices.InvokeBinaryOperator( "op_Addition", y, RuntimeServices.InvokeBinaryOperator( "op_Addition", RuntimeServices.GetProperty( o, "height" ), 2 ) ) );
			}
		}

		GUI.EndGroup();

		return result;
	}

	/// <summary>
	/// A null or empty path leaves that state with no background; textures loaded from Resources
	/// are cloned with Instantiate.
	/// </summary>
	private GUIStyle LoadGUIStyle( string normal_path, string hover_path)
	{
		GUIStyle style = new GUIStyle();

		if ( normal_path != null && normal_path != string.Empty)
		{
			style.normal.background = (Texture2D) Texture2D.Instantiate( Resources.Load( normal_path ) );
		}

		if ( hover_path != null && hover_path != string.Empty)
		{
			style.hover.background = (Texture2D) Texture2D.Instantiate( Resources.Load( hover_path ) );
		}

		return style;
	}

	private void CenterLabel( float y, Texture2D texture)
	{
		// Integer division centres the texture: at width 801 with a texture 200 wide, x is 400 -
		// 100 = 300.
		int x = checked( Screen.width / 2 - texture.width / 2 );

		GUI.Label( new Rect( x, y, (float) texture.width, (float) texture.height ), texture );
	}

	private bool CenterButton( float y, GUIStyle style)
	{
		Texture2D background = style.normal.background;

		// Width and height come from the normal background, so the style must have one.
		int x = checked( Screen.width / 2 - background.width / 2 );

		return GUI.Button( new Rect( x, y, (float) background.width, (float) background.height ), string.Empty, style );
	}

	/// <summary>
	/// Called once per frame: each call adds fadeSpeed times the frame time to alphaOut, draws the
	/// white texture over screenRect at that opacity in front of other GUI, and returns false. Once
	/// alphaOut reaches 1, each call draws the box without changing GUI.color and returns true.
	/// </summary>
	public bool FadeOut()
	{
		Color color;

		while ( alphaOut < 1f )
		{
			alphaOut += 1f * fadeSpeed * Time.deltaTime;

			color = GUI.color;

			color.a = alphaOut;

			GUI.color = color;

			GUI.depth = -1000;

			GUI.Box( screenRect, whiteOutTexture );

			return false;
		}
		GUI.Box( screenRect, whiteOutTexture );

		return true;
	}

	public void Main()
	{
	}
}
