/*
 * Walks a character along a path of transforms as nested coroutines: MoveObject or
 * MoveSoldierObject step through the path and wait on Approach for each leg, which slides the
 * source in a straight line at its own height. Optional callbacks run before and after each leg;
 * the monk ones toggle child particle emitters and pick up the tile reached, and the soldier ones
 * also switch between walk and idle animations.
 */
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class character_movement : MonoBehaviour
{
	/// <summary>
	/// Fade length in seconds passed to every CrossFade call here.
	/// </summary>
	public float crossfadeOffset;
	private tiles_karmekubes script_karmakubes;
	private karma_score script_karmascore;
    	
	public character_movement()
	{
		crossfadeOffset = 0.15f;
		script_karmakubes = null;
		script_karmascore = null;
	}
	
	public void Start()
	{
		// postApproachMonk calls PickUp on this component, so it must sit on the same object.
		script_karmakubes = (tiles_karmekubes) gameObject.GetComponent(typeof(tiles_karmekubes));
		GameObject karmaScoreObject = GameObject.Find("KarmaScore");
		// Stays null when the scene has no object named KarmaScore.
		if ((bool) karmaScoreObject) script_karmascore = (karma_score) karmaScoreObject.GetComponent(typeof(karma_score));
	}
	
	/// <summary>
	/// Consumes the path in place, removing each waypoint only after its Approach finishes, so the
	/// caller's array ends empty. Yielding the started coroutine waits out the whole leg. Callbacks
	/// that are null or otherwise false are skipped, and MoveEndFunc runs once at the end.
	/// </summary>
	public IEnumerator MoveObject(Transform source, float speed, UnityScript.Lang.Array path, object MoveEndFunc, object preApproach, object postApproach)
	{
		Transform target;
		while (path.length > 0)
		{
			target = (Transform) RuntimeServices.Coerce(path[0], typeof(Transform));
			yield return StartCoroutine_Auto(Approach(source, speed, target, preApproach, postApproach));
			path.RemoveAt(0);
		}
		if (RuntimeServices.ToBool(MoveEndFunc))
		{
			RuntimeServices.InvokeCallable(MoveEndFunc, new object[0]);
		}
	}
	
	/// <summary>
	/// Stops while one waypoint remains, so the last entry is never approached and stays in the
	/// array; for a path of three, the soldier walks two legs.
	/// </summary>
	public IEnumerator MoveSoldierObject(Transform source, float speed, UnityScript.Lang.Array path, object MoveEndFunc, object preApproach, object postApproach)
	{
		Transform target;
		while (path.length > 1)
		{
			target = (Transform) RuntimeServices.Coerce(path[0], typeof(Transform));
			yield return StartCoroutine_Auto(Approach(source, speed, target, preApproach, postApproach));
			path.RemoveAt(0);
		}
		if (RuntimeServices.ToBool(MoveEndFunc))
		{
			RuntimeServices.InvokeCallable(MoveEndFunc, new object[0]);
		}
	}
	
	public void SetParticleEmitter(bool emition, Transform source)
	{
		// GetComponentInChildren finds this object's own Transform first, and enumerating a
		// Transform yields its direct children, so only those are visited.
		object transforms = source.GetComponentInChildren(typeof(Transform));
		IEnumerator enu = UnityRuntimeServices.GetEnumerator(transforms);
		Transform transform;
		while (enu.MoveNext())
		{
			transform = (Transform)RuntimeServices.Coerce(enu.Current, typeof(Transform));
			// The levitation particles are left alone and keep their own emit state.
			if (transform.particleEmitter && transform.particleEmitter.name != "particles_buddha_levitater")
			{
				transform.particleEmitter.emit = emition;
				UnityRuntimeServices.Update(enu, transform);
			}
		}
	}
	
	public void preApproachMonk(Transform source)
	{
		SetParticleEmitter(true, source);
	}

	public void postApproachMonk(Transform source, Transform target)
	{
		SetParticleEmitter(false,source);
		script_karmakubes.PickUp(target);
	}
	
	public void preApproachSoldier(Transform source)
	{
		SetParticleEmitter(true, source);
		SoldierStartWalkAnimation(source);
	}
	
	public void postApproachSoldier(Transform source,Transform target)
	{
		SetParticleEmitter(false,source);
		SoldierStopWalkAnimation(source);
	}
	
	private void SoldierStartWalkAnimation(Transform source)
	{
		if (source.animation)
		{
			source.animation.wrapMode = WrapMode.Loop;
			source.animation.CrossFade("walk", crossfadeOffset);
		}
		// The root's own Animation, if any, and each direct child that has one both loop the walk
		// clip.
		SetAnimationForAllChildren("walk",WrapMode.Loop,source);
	}
	
	private void SoldierStopWalkAnimation(Transform source)
	{
		if (source.animation)
		{
			source.animation.wrapMode = WrapMode.Loop;
			source.animation.CrossFade("standing idle", crossfadeOffset);
		}
		SetAnimationForAllChildren("standing idle",WrapMode.Loop,source);
	}
	
	/// <summary>
	/// The name "None" stops the child animations rather than fading to a clip; any other value is
	/// coerced to a clip name.
	/// </summary>
	private void SetAnimationForAllChildren(object animationName, WrapMode wrapmode, Transform @object)
	{
		object transforms = @object.transform.GetComponentInChildren(typeof(Transform));
		IEnumerator enu = UnityRuntimeServices.GetEnumerator(transforms);
		Transform transform;
		while (enu.MoveNext())
		{
			transform = (Transform)RuntimeServices.Coerce(enu.Current, typeof(Transform));
			if (transform.parent && transform.parent.name == @object.name && transform.animation)
			{
				transform.animation.wrapMode = wrapmode;
				UnityRuntimeServices.Update(enu, transform);
				if (object.Equals(animationName, "None"))
				{
					transform.animation.Stop();
					UnityRuntimeServices.Update(enu, transform);
				}
				else
				{
					transform.animation.CrossFade((string)RuntimeServices.Coerce(animationName,typeof(string)), crossfadeOffset);
					UnityRuntimeServices.Update(enu, transform);
				}
			}
		}
	}
	
	private IEnumerator Approach(Transform source, float speed, Transform target, object preApproach, object postApproach)
	{
		Vector3 sourcePos;
		Vector3 targetPos;
		Vector3 dir;
		float distance;
		float time;
		if (RuntimeServices.ToBool(preApproach))
		{
			RuntimeServices.InvokeCallable(preApproach, new object[] { source });
		}
		sourcePos = source.position;
		// The target keeps the source's height, so the move is horizontal and LookAt does not tilt
		// the character.
		targetPos = new Vector3(target.position.x,source.position.y,target.position.z);
		source.LookAt(targetPos);
		dir = (targetPos - source.position).normalized;
		distance = Vector3.Distance(targetPos, source.position);
		time = 0;
		while (time < 1)
		{
			source.position = Vector3.Lerp(sourcePos, targetPos,time);
			yield return null;
			// Progress grows by the share of the distance covered this frame: at speed 2 over
			// distance 4 it rises 0.5 per second, so the leg takes two seconds. Speed must be
			// positive for the loop to end.
			time += speed * UnityEngine.Time.deltaTime / distance;
		}
		// Snaps to the exact target, because the last Lerp ran with time still below 1.
		source.position = targetPos;
		if (RuntimeServices.ToBool(postApproach))
		{
			RuntimeServices.InvokeCallable(postApproach, new object[] { source, target });
		}
	}

	public void Main()
	{
	}
}
