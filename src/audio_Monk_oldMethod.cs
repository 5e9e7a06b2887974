/*
 * Plays the monk's sound effects through several AudioSources that the scene assigns, choosing
 * clips at random and often randomising volume and pitch. The bounce sound is a loop: StartBounce
 * runs Run, which plays a start sound and then repeats bounces and occasional grunts until
 * StopBounce clears the bouncing flag, plays a stop sound and stops Run. The one-shot effects are
 * coroutines that wait a fixed delay before playing, so callers must start them with
 * StartCoroutine.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;

[Serializable]
public class audio_Monk_oldMethod : MonoBehaviour 
{
	/// <summary>
	/// Each min/max pair is passed to the float Random.Range on every play, so for example a bounce
	/// gets a volume anywhere from 0.5 to 0.7.
	/// </summary>
	private float minBounceVol = 0.5f;					
	private float maxBounceVol = 0.7f;					
	private float minBouncePitch = 0.85f;					
	private float maxBouncePitch = 1.1f;					
	
	private float minGruntVol = 0.8f;										
	private float maxGruntVol = 1.2f;										
	private float minGruntPitch = 0.85f;					
	private float maxGruntPitch = 1.2f;
	
	private float minStopVol = 0.12f;					
	private float maxStopVol = 0.2f;					
	private float minStopPitch = 0.8f;					
	private float maxStopPitch = 1.1f;									
	
	private float minStartVol = 0.6f;					
	private float maxStartVol = 0.8f;					
	private float minStartPitch = 0.9f;					
	private float maxStartPitch = 1.0f;
	
	/// <summary>
	/// Fixed volumes for SitDown and Rise.
	/// </summary>
	private float sitVolume = 1.0f;
	private float riseVolume = 0.9f;
	//to play one source
	public AudioSource startStopSource;
	//to play item at random
	public AudioSource bounceSource;
	public AudioSource gruntSource;
	//to play one source, single items
	public AudioSource sitSource;
	//to play ones source at random
	public AudioSource riseSource;
	public AudioSource dieSource;
	
	public AudioClip startClip;				
	public AudioClip[] bounceClips = new AudioClip[4];					
	public AudioClip[] gruntClips = new AudioClip[4];
	
	public AudioClip[] sitClips = new AudioClip[2];	
	public AudioClip[] riseClips = new AudioClip[2];
	
	public AudioClip stopClip;
	public AudioClip danceClip;
	public AudioClip dyingClip;
	public AudioClip jumpingIntoPortalClip;
	public AudioClip jumpingOutoffPortalClip;

	
	/// <summary>
	/// Set by Run after its start delay and cleared by StopBounce; the bounce loop checks it before
	/// each bounce.
	/// </summary>
	private bool bouncing = false;
	
	public void  Awake (){
		// Turns off playOnAwake on every AudioSource on this GameObject, so nothing sounds until
		// one of the methods below plays it.
		foreach (AudioSource source in gameObject.GetComponents(typeof (AudioSource)))
		{
			source.playOnAwake = false;
		}
	}
	
	/// <summary>
	/// The clip is chosen at once and played after 0.1 s. Pitch is not set here, so it stays at its
	/// last value.
	/// </summary>
	public IEnumerator SitDown() 
	{
		sitSource.volume = sitVolume;
		sitSource.clip = sitClips[UnityEngine.Random.Range(0, sitClips.Length)];
		yield return new WaitForSeconds(0.1f);
		
		sitSource.Play();

    }

	public void Rise() 
	{
		// The int form of Random.Range excludes the upper bound, so two clips give index 0 or 1.
		riseSource.clip = riseClips[UnityEngine.Random.Range(0, riseClips.Length)];
		riseSource.volume = riseVolume;
		riseSource.Play();
	}
	
	public IEnumerator WinDance() 
	{
		yield return new WaitForSeconds(0.23f);
		sitSource.volume = 2.8f ;
		sitSource.pitch = 1.0f;
        sitSource.clip = danceClip ;
        sitSource.Play() ;
	}
		
	public IEnumerator StartDying() 
	{
    	dieSource.volume = 5.0f ;
    	dieSource.pitch = 1.0f;
    	dieSource.clip = dyingClip ;
    	// The clip is set before the 3.4 s wait, so it is already assigned while the wait runs.
    	yield return new WaitForSeconds(3.4f);
    	dieSource.Play() ;
	}
	
	public IEnumerator StartJumpingOutoffPortal() 
	{
    	yield return new WaitForSeconds(0.25f);
    	bounceSource.volume = 2.0f ;
    	bounceSource.pitch = 1.0f;
    	bounceSource.clip = jumpingOutoffPortalClip ;
    	bounceSource.Play() ;
	}	
	
	public IEnumerator StartJumpingIntoPortal() 
	{
		yield return new WaitForSeconds(0.1f);
    	riseSource.volume = 5.1f ;
    	riseSource.pitch = 1.0f;
    	riseSource.clip = jumpingIntoPortalClip ;
    	riseSource.Play() ;
	}	
		
//**************  new  way of starting and stopping bounding **************
	public void StartBounce()
	{
  			// Started by name so that StopBounce can stop it by the same name. A second call while
  			// Run is active starts another loop.
  			StartCoroutine("Run") ;
    }

	public IEnumerator StopBounce() 
	{  
		// Clearing the flag ends Run's loop at its next check. StopCoroutine also ends Run if it
		// is still in its 0.25 s start wait.
		bouncing = false ;
	 	yield return new WaitForSeconds(0.05f);
		PlayStop();
		yield return new WaitForSeconds(0.1f);
		StopCoroutine("Run");
	}	
			
		
	public IEnumerator Run() 
	{
		PlayStart();
		yield return new WaitForSeconds(0.25f);
		bouncing = true ;
		// One bounce every 0.22 s for as long as bouncing stays true.
		while (bouncing )
		{
			PlayBounce();
			// Range(0, 3) returns 0, 1 or 2, so about one bounce in three also grunts.
			if( UnityEngine.Random.Range(0, 3) == 0 ) PlayGrunt() ;
			
			yield return new WaitForSeconds(0.22f);			
		}
	}	

	private void PlayBounce()
	{
		bounceSource.clip = bounceClips[Random.Range(0, bounceClips.Length)];
		bounceSource.volume = Random.Range(minBounceVol, maxBounceVol);
		bounceSource.pitch = Random.Range(minBouncePitch, maxBouncePitch);
		
		bounceSource.Play();
	
	}
		
	private void PlayGrunt()
	{ 
		gruntSource.clip = gruntClips[Random.Range(0, gruntClips.Length)];
		gruntSource.volume = Random.Range(minGruntVol, maxGruntVol);
		gruntSource.pitch = Random.Range(minGruntPitch, maxGruntPitch);
		
		gruntSource.Play();		
	}
	
	private void PlayStart()
	{
		startStopSource.clip = startClip;
		startStopSource.volume = Random.Range(minStartVol, maxStartVol);
		startStopSource.pitch = Random.Range(minStartPitch, maxStartPitch);
		
		startStopSource.Play();
	}
	
	private void PlayStop()
	{
		startStopSource.clip = stopClip;
		startStopSource.volume = Random.Range(minStopVol, maxStopVol);
		startStopSource.pitch = Random.Range(minStopPitch, maxStopPitch);
				
		startStopSource.Play();
	}
}
