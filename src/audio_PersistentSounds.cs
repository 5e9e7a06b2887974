/*
 * Plays the game's music, GUI, intro, outro, transition and soundscape sounds from a component
 * that survives scene loads. The sound and music flags are read from a gui_store found on a
 * GameObject named "Settings", and both default to on. UpdateSettings reads them again and fades
 * the intro theme and intro animation source to match. One-shot sounds add a temporary AudioSource
 * to this GameObject, play it, wait out the clip and destroy it, while looping or repeated sounds
 * reuse the assigned sources. Fades are coroutines that change volume once per frame by
 * Time.deltaTime, and soundscape elements are driven by SendMessage calls named "startElement",
 * "stopElement" and "updateVolume".
 */
using UnityEngine;
using System.Collections;

public class audio_PersistentSounds : MonoBehaviour {
	public AudioSource	inGameMusicSource;
	public AudioSource	introThemeSource;
	public AudioSource	creditsThemeSource;
	public AudioSource	monkJumpOutSource;
	public AudioSource	monkFallInSource;
	public AudioSource	GUISource;
	public AudioSource	introSoundSource;
	public AudioSource	cheerSource;
	
	/// <summary>
	/// Index 0 is played by PlayOutroSoldier1 and index 1 by PlayOutroSoldier2.
	/// </summary>
	public AudioClip[] outroSoldierClips 	= new AudioClip[2];	
	/// <summary>
	/// PlayInGameMusic reads index levelNo-1, so with three slots only levels 1 to 3 resolve;
	/// levelNo 0 or 4 throws IndexOutOfRangeException.
	/// </summary>
	public AudioClip[] inGameClips			= new AudioClip[3];	
	public AudioClip   plingClip;
	public AudioClip   restartClip;
	public AudioClip   exitPortalWind;
	public AudioClip   exitPortalDoor;
	public AudioClip   cheerClip;
	public AudioClip   flyClip;
	
	public AudioClip   introClip1;
	public AudioClip   introClip2;
	public AudioClip   introPortalAppearClip;
	public AudioClip   introPortalDisappearClip;
	
	public AudioClip   buddhaExplosionClip;
	/// <summary>
	/// Every element must carry the matching soundscape component, because each GetComponent result
	/// gets SendMessage with no null check.
	/// </summary>
	public GameObject[] constantLoopings		= new GameObject[0];
	public GameObject[] randomTriggered			= new GameObject[0];
	
		
	private float introThemeVol 			= 0.75f;	
	private float inGameMusicVol 			= 1.0f;
	private float creditsThemeVol 			= 1.1f;
	private float monkJumpInVol 			= 0.6f;
	private float monkFallOutVol 			= 1.0f;
	/// <summary>
	/// Sent as the top of the soundscape fade through "updateVolume" and scaled by the fade
	/// fraction, so receivers see values from 0 up to just under 4.6.
	/// </summary>
	private float soundscapeVol 			= 4.6f;
	private float animationSoundVol			= 0.44f;
	
	private float clickVol					= 0.6f;
	private float bubbleVol					= 0.33f;
	private float outroSoldierVol			= 0.8f;
	private float plingVol					= 0.2f;
	private float restartVol				= 0.3f;
	private float cheerVol					= 0.7f;
	private float flyVol					= 0.4f;
	private float explosionVol				= 0.7f;
	private float introPortalVol			= 1.0f;
	
	
	/// <summary>
	/// Set when music is switched off while the intro theme plays, and checked so that switching
	/// music on only unmutes a theme this class muted.
	/// </summary>
	private bool introMute					= false;
	/// <summary>
	/// Set only after MuteTheme has finished its fade and paused the theme, telling UpdateSettings
	/// that the theme must be restarted before unmuting.
	/// </summary>
	private bool introPaused				= false;
	/// <summary>
	/// Tracks whether the intro animation source has been faded for sound-off, so repeated
	/// UpdateSettings calls don't restart the same fade.
	/// </summary>
	private bool animationMute				= false;
	
	public gui_store script_settings		= null;
	public bool 		sound_on 			= true;
	public bool 		music_on			= true;
	
	
	
	
	/// <summary>
	/// Looks up the settings object only while the cached reference tests false, which through
	/// Unity's object bool conversion also covers a destroyed component; with no settings found,
	/// both flags fall back to true.
	/// </summary>
	public void 			GetSettings			() {
		if (!(script_settings)){
			GameObject settings_obj	= GameObject.Find("Settings");
			script_settings 		= (settings_obj? 		settings_obj.GetComponent(typeof(gui_store)) : null)	as gui_store;
		}
		
		sound_on					= (!script_settings? 	true : script_settings.sound_on);
		music_on					= (!script_settings? 	true : script_settings.music_on);
	}
	
	
	
	/// <summary>
	/// Keeping this object across scene loads lets running coroutines and the temporary
	/// AudioSources outlive the scene that started them.
	/// </summary>
	public void 			Awake				() {
		DontDestroyOnLoad(gameObject);
	}
	
	
	public void 			Start				() {
		GetSettings();
	}
	
	
	/// <summary>
	/// The stopped coroutine is always the opposite fade, so two coroutines never write the same
	/// volume at once; string StopCoroutine works here because these fades are started by name.
	/// </summary>
	public void				UpdateSettings		() {
		GetSettings();
		
		if (!sound_on && !animationMute) {
			animationMute	= true;
			StopCoroutine("UnmuteIntroAnimation");
			StartCoroutine("MuteIntroAnimation");			
			
		} else if (sound_on && animationMute) {
			animationMute	= false;
			StopCoroutine  ("MuteIntroAnimation"); 	
			StartCoroutine ("UnmuteIntroAnimation"); 	
			
		}
		
		// If music is switched off within the 3 s MuteTheme fade and then on again, MuteTheme is
		// stopped before pausing, introPaused stays false and UnmuteTheme ramps up from the partly
		// faded volume.
		if (!music_on && introThemeSource.isPlaying) {
			introMute		= true;
			StopCoroutine ("UnmuteTheme");
			StartCoroutine("MuteTheme");		
			
		} else if (music_on && introMute) {
			introMute		= false;
			StopCoroutine ("MuteTheme");	
			
			if (introPaused) {
				introThemeSource.Play();
				introPaused	= false;
			}
			
			StartCoroutine("UnmuteTheme");					
			
		}	
	}
	
	
	/// <summary>
	/// The three coroutines run side by side: music and soundscape fade over 2 s while the jump
	/// sound starts after 2.2 s.
	/// </summary>
	public void				LevelEnd			() {
		StartCoroutine(	PlayMonkJump()		);	
		StartCoroutine(	StopInGameMusic()	);
		StartCoroutine(	StopSoundscape()	);
	}
	
	
	
	/// <summary>
	/// The temporary source is destroyed after exactly the clip length, so introPortalAppearClip
	/// must be assigned or reading its length throws.
	/// </summary>
	public IEnumerator		IntroPortalAppear		() {
		if (sound_on) {
			AudioSource audio_return 	= gameObject.AddComponent(typeof(AudioSource)) as AudioSource;	
			audio_return.playOnAwake 	= false;
			audio_return.clip			= introPortalAppearClip;
			audio_return.volume			= introPortalVol;
			audio_return.Play();		
			
			yield return new WaitForSeconds(introPortalAppearClip.length);
			Destroy(audio_return);
		}
	}
	
	
	public IEnumerator		IntroPortalDisappear	() {
		if (sound_on) {
			AudioSource audio_return 	= gameObject.AddComponent(typeof(AudioSource)) as AudioSource;	
			audio_return.playOnAwake 	= false;
			audio_return.clip			= introPortalDisappearClip;
			audio_return.volume			= introPortalVol;
			audio_return.Play();		
			
			yield return new WaitForSeconds(introPortalDisappearClip.length);
			Destroy(audio_return);
		}
	}
	
	
	public void				PlayBuddhaExplosion	() {
	}
	
	
	//-----------------------------------------------------
	//		Generic persistent sounds
	//-----------------------------------------------------	
	
	public IEnumerator		PlayBuddha				() {
		// The explosion plays 3.05 s after the call, so the temporary source lives for 3.05 s plus
		// the clip length.
		if (sound_on) {
			AudioSource audio_return 	= gameObject.AddComponent(typeof(AudioSource)) as AudioSource;	
			audio_return.playOnAwake 	= false;
			audio_return.clip			= buddhaExplosionClip;
			audio_return.volume			= explosionVol;
			
			yield return new WaitForSeconds(3.05f);
			audio_return.Play();
			
			yield return new WaitForSeconds(buddhaExplosionClip.length);
			
			Destroy(audio_return);
		}		
	}
	
	
	public IEnumerator		PlayRestartSound		() {
		if (sound_on) {
			AudioSource audio_return 	= gameObject.AddComponent(typeof(AudioSource)) as AudioSource;	
			audio_return.playOnAwake 	= false;
			audio_return.volume			= restartVol;
			audio_return.clip			= restartClip;
			
			audio_return.Play();
			
			yield return new WaitForSeconds(restartClip.length);
			
			Destroy(audio_return);
		}		
	}
	
	
	//-----------------------------------------------------
	//		Intro theme methods
	//-----------------------------------------------------	
	
	public 	void			PlayIntroTheme			() {
		// A paused theme reports isPlaying false, so a call after MuteTheme passes the guard and
		// Stop resets the position before Play; calling it while the theme plays changes nothing.
		if (music_on && !introThemeSource.isPlaying) {
			introThemeSource.volume = introThemeVol;
			introThemeSource.Stop();
			introThemeSource.Play();
		}
	}	
	
	
	//-----------------------------------------------------
	//		Outro methods
	//-----------------------------------------------------
	
	public IEnumerator		GameCompleted			() {
		// Both branches start their coroutines without waiting, so the in-game music fade, the
		// delayed explosion, the soundscape fade and the fly sound at pitch 1.2 overlap.
		if (music_on) StartCoroutine(				StopInGameMusic()		);
		
		if (sound_on) {
			StartCoroutine(		PlayBuddha()		);
			StartCoroutine(		StopSoundscape()	);
			
			AudioSource audio_return 	= gameObject.AddComponent(typeof(AudioSource)) as AudioSource;	
			audio_return.playOnAwake 	= false;
			audio_return.clip			= flyClip;
			audio_return.volume			= flyVol;
			audio_return.pitch			= 1.2f;
			audio_return.Play();
			
			yield return new WaitForSeconds(flyClip.length);
			
			Destroy(audio_return);
		}	
	}
	
	
	public IEnumerator		PlayPling				() {
		if (sound_on) {
			AudioSource audio_return 	= gameObject.AddComponent(typeof(AudioSource)) as AudioSource;	
			audio_return.playOnAwake 	= false;
			audio_return.clip			= plingClip;
			audio_return.volume			= plingVol;	
			
			// A pitch between 0.95 and 1.05 varies repeated plings.
			float randomPitch 			= Random.Range(0.95f, 1.05f);
			audio_return.pitch			= randomPitch;
			
			audio_return.Play();
			
			// Playback time scales with 1/pitch: a 1.0 s clip at pitch 0.95 lasts about 1.053 s,
			// so the source is destroyed only after the slowed clip ends.
			yield return new WaitForSeconds(plingClip.length * (1 / randomPitch));
			
			Destroy(audio_return);
		}		
	}
	
	
	public IEnumerator		PlayOutroSoldier1		() {
		if (sound_on) {
			
			// Started without waiting, so the cheer keeps its own 6.9 s timer while the soldier
			// clip begins after 0.4 s.
			StartCoroutine(	PlayMonkCheer()		);			
			
			yield return new WaitForSeconds(0.4f);
			
			AudioSource audio_return 	= gameObject.AddComponent(typeof(AudioSource)) as AudioSource;	
			audio_return.playOnAwake 	= false;
			audio_return.clip			= outroSoldierClips[0];
			audio_return.volume			= outroSoldierVol;
			
			audio_return.Play();
			
			yield return new WaitForSeconds(audio_return.clip.length);
			
			Destroy(audio_return);
		}	
	}	
	
	
	public IEnumerator		PlayOutroSoldier2		() {
		if (sound_on) {
			yield return new WaitForSeconds(0.4f);
			
			AudioSource audio_return 	= gameObject.AddComponent(typeof(AudioSource)) as AudioSource;	
			audio_return.playOnAwake 	= false;
			audio_return.clip			= outroSoldierClips[1];
			audio_return.volume			= outroSoldierVol;
			
			audio_return.Play();
			
			yield return new WaitForSeconds(audio_return.clip.length);
			
			Destroy(audio_return);
		}	
	}
	
	
	/// <summary>
	/// Timeline from the call: the cheer starts at 6.9 s, its 7 s fade begins at 23.9 s, and the
	/// source is left playing at near-zero volume until StopCreditsTheme stops it.
	/// </summary>
	public IEnumerator		PlayMonkCheer			() {
		if (sound_on) {
			cheerSource.volume	= cheerVol;	
			
			yield return new WaitForSeconds(6.9f);
			
			cheerSource.Play();
			
			yield return new WaitForSeconds(17);
			
			StartCoroutine(		FadeOut(cheerSource, 7)		);
		}
	}
	
	
	//-----------------------------------------------------
	//		Credits theme methods
	//-----------------------------------------------------	
	
	public void				PlayCreditsTheme		() {
		if (music_on) {
			creditsThemeSource.volume = creditsThemeVol;
			creditsThemeSource.Play();
		}
	}
	
	/// <summary>
	/// The 2 s fades are started but not awaited; after 4 s both sources are stopped whatever the
	/// flags, so a muted cheer is also stopped.
	/// </summary>
	public IEnumerator		StopCreditsTheme		() {
		if (music_on) 	StartCoroutine(			FadeOut(creditsThemeSource, 2)		);
		if (sound_on)	StartCoroutine(			FadeOut(cheerSource, 2)				);
		yield return new WaitForSeconds(4);
		creditsThemeSource.Stop();	
		cheerSource.Stop();
	}	
	
	
	//-----------------------------------------------------
	//		GUI Sounds
	//-----------------------------------------------------
	
	public void				SpeechBubble			() {
		if (sound_on) {
			GUISource.volume = bubbleVol;
			GUISource.Play();
		}
	}
	
	
	//-----------------------------------------------------
	//		Intro theme methods
	//-----------------------------------------------------	
	
	public IEnumerator 		StopIntroTheme			() {
		// Waiting for the fade to complete before Stop avoids a sudden cut; the volume stays near
		// zero, which PlayIntroTheme resets to introThemeVol.
		yield return 			StartCoroutine(			FadeOut(introThemeSource, 3)			);
		float timeLeft			= introThemeSource.time;
		introThemeSource.Stop();		
	}
	
	
	/// <summary>
	/// levelNo is 1-based, and the music starts 3 s after the call.
	/// </summary>
	public IEnumerator		PlayInGameMusic		(int levelNo) {
		if (music_on) {
			yield return new WaitForSeconds(3);

			inGameMusicSource.clip 	= inGameClips[levelNo-1];
			inGameMusicSource.volume= inGameMusicVol;
			inGameMusicSource.Play();
		}
	}
	
	
	/// <summary>
	/// The faded volume is not restored here; PlayInGameMusic sets it again before the next Play.
	/// </summary>
	public IEnumerator		StopInGameMusic		() {
		if (music_on) {
			yield return			StartCoroutine(			FadeOut(inGameMusicSource, 2)		);		
			inGameMusicSource.Stop();
		}
	}
	
	
	//-----------------------------------------------------
	//		Transition sounds
	//-----------------------------------------------------
	
	public IEnumerator		PlayMonkJump		() {
		if (sound_on) {
			yield return new WaitForSeconds(2.2f);
			monkJumpOutSource.volume = monkJumpInVol;
			monkJumpOutSource.Play();			
		}		
	}
	
	
	public IEnumerator		PlayMonkFall		() {
		if (sound_on) {
			yield return new WaitForSeconds(2.15f);
			monkFallInSource.volume = monkFallOutVol;
			monkFallInSource.Play();			
		}		
	}
	
	
	/// <summary>
	/// Volume follows startVol*(timeLeft/fadeTime)^2, so the fade drops fast at first: with
	/// startVol 1 and fadeTime 2, timeLeft 1 gives 0.25. The loop ends without writing zero, and
	/// callers stop the source afterwards. A fadeTime of 0 never enters the loop.
	/// </summary>
	public IEnumerator		FadeOut				(AudioSource source, float fadeTime) {
		float startVol		= source.volume;
		float fadeRate		= 1/fadeTime;
		float timeLeft		= fadeTime;
		
		while (timeLeft > 0) {
			source.volume	= startVol*fadeRate*timeLeft*fadeRate*timeLeft;
			
			yield return null;
			
			timeLeft		-= Time.deltaTime;
		}
	}
	
	
	/// <summary>
	/// Volume follows endVolume*(t/fadeTime)^2, where t counts up in seconds from the source's
	/// current volume; from a start volume of 0 with fadeTime 2 and endVolume 1, t=1 gives 0.25.
	/// </summary>
	public IEnumerator		FadeIn				(AudioSource source, float fadeTime, float endVolume) {
		float startVol		= source.volume;
		float fadeRate		= 1/fadeTime;
		float timeLeft		= startVol;
		
		while (timeLeft < fadeTime) {
			source.volume	= endVolume*fadeRate*timeLeft*fadeRate*timeLeft;
			
			yield return null;
			
			timeLeft		+= Time.deltaTime;
		}
	}
	
	
	
	//-----------------------------------------------------
	//		Soundscape methods
	//-----------------------------------------------------
	
	public void				StartSoundscape		() {
		// StartCoroutine runs the fade up to its first yield at once, so each element gets
		// "updateVolume" 0 before "startElement" and starts silent.
		if (sound_on){
			
			StartCoroutine(	SoundscapeFadeIn(2)		);
			
			for (int i=0; i < constantLoopings.Length; i++) 		
				constantLoopings[i].GetComponent(typeof(audio_Soundscape_ConstantLooping	)).SendMessage(	"startElement" );
			
			for (int j=0; j < randomTriggered.Length ; j++)			
				randomTriggered[j].GetComponent(typeof(audio_Soundscape_RandomlyTriggered	)).SendMessage(	"startElement" );
		}
	}
	
	
	/// <summary>
	/// Elements are stopped only after the fade-out has finished.
	/// </summary>
	public IEnumerator		StopSoundscape		() {
		if (sound_on){
			yield return StartCoroutine(SoundscapeFadeOut(2));
			
			for (int i=0; i < constantLoopings.Length; i++) 		
				constantLoopings[i].GetComponent(typeof(audio_Soundscape_ConstantLooping)).SendMessage("stopElement");
			for (int j=0; j < randomTriggered.Length ; j++)			
				randomTriggered[j].GetComponent(typeof(audio_Soundscape_RandomlyTriggered)).SendMessage("stopElement");			
		}
	}	
	
	
	/// <summary>
	/// Linear ramp soundscapeVol*t/fadeTime: with fadeTime 2 at t=1 each element gets 2.3. The loop
	/// exits before sending the full 4.6, so the last value sent is that of the final frame.
	/// </summary>
	public IEnumerator		SoundscapeFadeIn	(float fadeTime) {
		float fadeRate		= 1/fadeTime;
		float timeLeft		= 0;
		
		while (timeLeft < fadeTime) {
			
			for (int i=0; i < constantLoopings.Length; i++)
				constantLoopings[i].GetComponent(typeof(audio_Soundscape_ConstantLooping)).SendMessage("updateVolume", soundscapeVol*(timeLeft)*fadeRate);				
			
			for (int j=0; j < randomTriggered.Length; j++)
				randomTriggered[j].GetComponent(typeof(audio_Soundscape_RandomlyTriggered)).SendMessage("updateVolume", soundscapeVol*(timeLeft)*fadeRate);				
			
			yield return null;
			
			timeLeft		+= Time.deltaTime;
		}		
	}
	
	
	/// <summary>
	/// Linear mirror of SoundscapeFadeIn; the last value sent is slightly above zero, and
	/// StopSoundscape stops the elements afterwards.
	/// </summary>
	public IEnumerator		SoundscapeFadeOut	(float fadeTime) {
		float fadeRate		= 1/fadeTime;
		float timeLeft		= fadeTime;
		
		while (timeLeft > 0) {
			
			for (int i=0; i < constantLoopings.Length; i++)
				constantLoopings[i].GetComponent(typeof(audio_Soundscape_ConstantLooping)).SendMessage("updateVolume", soundscapeVol*(timeLeft)*fadeRate);				
			
			for (int j=0; j < randomTriggered.Length; j++)
				randomTriggered[j].GetComponent(typeof(audio_Soundscape_RandomlyTriggered)).SendMessage("updateVolume", soundscapeVol*(timeLeft)*fadeRate);	
			
			yield return null;
			
			timeLeft		-= Time.deltaTime;	
		}		
	}	
	
	
	
	
	//-----------------------------------------------------
	//		Interactive sounds
	//-----------------------------------------------------
	
	public void			PlayClick					() {
		if (sound_on)	{
			GUISource.volume	= clickVol;
			GUISource.Play();
		}
	}
	
	
	
	//-----------------------------------------------------
	//		Intro sequence sounds
	//-----------------------------------------------------
	
	public IEnumerator	MuteTheme					() {
		float startVol		= introThemeSource.volume;
		float fadeRate		= 1/3.0f;
		float timeLeft		= 3.0f;
		
		while (timeLeft > 0) {
			introThemeSource.volume	= startVol*fadeRate*timeLeft*fadeRate*timeLeft;
			yield return null;
			timeLeft -= Time.deltaTime;
		}		
		
		introThemeSource.Pause();
		introPaused				= true;
	}
	
	
	/// <summary>
	/// Raises volume linearly by 0.4 per second from its current value: from 0 it reaches
	/// introThemeVol 0.75 after about 1.9 s. The loop stops just below the target instead of
	/// setting it exactly.
	/// </summary>
	public IEnumerator	UnmuteTheme					() {
		float startVol		= introThemeSource.volume;
		float timeLeft		= startVol;
		
		while (timeLeft < introThemeVol) {
			introThemeSource.volume	= timeLeft;
			yield return null;
			timeLeft += Time.deltaTime*0.4f;
		}		
	}
	
	
	/// <summary>
	/// The clip and volume are set at once, and playback starts 0.28 s later.
	/// </summary>
	public IEnumerator 	PlayAnimationSounds1		() {
		if (sound_on) {
			introSoundSource.volume	= animationSoundVol;
			introSoundSource.clip 	= introClip1;
	
			yield return new WaitForSeconds(0.28f);
			
			introSoundSource.Play();
		}
	}
	
	
	/// <summary>
	/// Shares introSoundSource with PlayAnimationSounds1, so it replaces whichever intro clip is
	/// playing.
	/// </summary>
	public void			PlayAnimationSounds2		() {
		if (sound_on) {
			introSoundSource.volume	= animationSoundVol;
			introSoundSource.clip 	= introClip2;
			
			introSoundSource.Play();
		}
	}
	
	
	/// <summary>
	/// Leaves the source at near-zero volume; both PlayAnimationSounds methods reset it before
	/// playing.
	/// </summary>
	public IEnumerator 	StopAnimationSounds			() {
		yield return StartCoroutine(FadeOut(introSoundSource, 1));
		introSoundSource.Stop();
	}
	
	
	/// <summary>
	/// The wind starts at once and the door after 0.8 s; both sources are destroyed 0.8 s plus the
	/// door clip length after the call, which ends the wind then even if its clip is longer.
	/// </summary>
	public IEnumerator	PortalEmerge				() {
		if (sound_on) {
			AudioSource audio_wind 		= gameObject.AddComponent(typeof(AudioSource)) as AudioSource;	
			audio_wind.playOnAwake 		= false;
			audio_wind.volume 			= 0.4f;
			audio_wind.clip				= exitPortalWind;
			
			audio_wind.Play();
			
			AudioSource audio_door 		= gameObject.AddComponent(typeof(AudioSource)) as AudioSource;	
			audio_door.playOnAwake 		= false;
			audio_door.volume 			= 0.4f;
			audio_door.clip				= exitPortalDoor;
			
			yield return new WaitForSeconds(0.8f);
			
			audio_door.Play();
			yield return new WaitForSeconds(audio_door.clip.length);
			
			Destroy(audio_wind);
			Destroy(audio_door);
		}
	}
	
	
	
	/// <summary>
	/// Fades over 2 s with the quadratic curve but never stops the source, so the clip keeps
	/// playing nearly silent and UnmuteIntroAnimation can bring it back.
	/// </summary>
	public IEnumerator	MuteIntroAnimation			() {
		float fadeTime		= 2.0f;
		float startVol		= introSoundSource.volume;
		float fadeRate		= 1/fadeTime;
		float timeLeft		= fadeTime;
		
		while (timeLeft > 0) {
			introSoundSource.volume	= startVol*fadeRate*timeLeft*fadeRate*timeLeft;
			yield return null;
			timeLeft -= Time.deltaTime;
		}		
	}	
	
	
	/// <summary>
	/// Ramps at 0.4 per second toward animationSoundVol: from about 0 it reaches 0.44 after roughly
	/// 1.1 s.
	/// </summary>
	public IEnumerator 	UnmuteIntroAnimation		() {
		float startVol		= introSoundSource.volume;
		float timeLeft		= startVol;
		
		while (timeLeft < animationSoundVol) {
			introSoundSource.volume	= timeLeft;
			yield return null;
			timeLeft += Time.deltaTime*0.4f;
		}		
	}	
	
	
	
	public void Main(){}
}
