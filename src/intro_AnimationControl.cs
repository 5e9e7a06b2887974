/*
 * Plays a scripted intro cutscene. Init finds named meshes under this object, saves their
 * materials, spawns a hidden portal and five karma cubes at marker spheres. StartAnimation then
 * runs a timed coroutine that plays animation clips and hides characters by swapping in
 * blankMaterial, later restoring them from the saved materials. Update reads the doGunfire flag
 * that the coroutine raises, and flickers the soldiers' muzzle flashes while it is set. Init must
 * run before StartAnimation, because every reference the coroutine touches is filled there.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class intro_AnimationControl : MonoBehaviour
{
	private Transform gateMesh;

	private Transform soldier1;

	private Transform soldier2;

	private Transform soldier3;

	private Transform monk;

	private Transform monkFace;

	private Transform soldierGunfire1;

	private Transform soldierGunfire2;

	/// <summary>
	/// Captured in Init from each renderer so StartAnimation can restore the original look after
	/// blankMaterial has been assigned.
	/// </summary>
	private Material gateMat;

	private Material soldier1Mat;

	private Material soldier2Mat;

	private Material soldier3Mat;

	private Material monkMat;

	private Material monkFaceMat;

	/// <summary>
	/// Set by StartAnimation for 0.6 seconds; while true, Update flickers the muzzle flashes every
	/// frame.
	/// </summary>
	private bool doGunfire;

	/// <summary>
	/// Assigned to a renderer to make a character or the gate vanish for part of the cutscene.
	/// </summary>
	public Material blankMaterial;

	public Material gunfireMaterial;

	public GameObject karmaKubePrefab;

	public GameObject karmaKubeExplosionPrefab;

	public GameObject portalPrefab;

	private Transform portalObj;

	private Transform portalSkin;

	private Transform gateCloudParticle;

	/// <summary>
	/// Five cube instances; index i is spawned at marker pSphere(i+1), and PickUp removes them by
	/// index.
	/// </summary>
	private Transform[] karmaKube;

	private audio_PersistentSounds script_PersistentSounds;

	public intro_AnimationControl()
	{
		doGunfire = false;
	}

	/// <summary>
	/// Turns rendering on or off for the object and every descendant. Only enabled is changed, and
	/// only on objects that have a renderer, so the objects stay active and their animations keep
	/// running while hidden.
	/// </summary>
	private void RenderingState(Transform @object, bool renderingState)
	{
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(@object.gameObject.GetComponentsInChildren(typeof(Transform)));
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (RuntimeServices.ToBool(RuntimeServices.GetProperty(RuntimeServices.GetProperty(current, "gameObject"), "renderer"))) 
			{
				object childObject = RuntimeServices.GetProperty(current, "gameObject");
				object childRenderer = RuntimeServices.GetProperty(childObject, "renderer");
				RuntimeServices.SetProperty(childRenderer, "enabled", renderingState);
				UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[2]
				{
					new UnityRuntimeServices.MemberValueTypeChange(childObject, "renderer", childRenderer),
					new UnityRuntimeServices.MemberValueTypeChange(current, "gameObject", childObject)
				});
				UnityRuntimeServices.Update(enumerator, current);
			}
		}
	}

	public void Init()
	{
		GameObject soundsObject = GameObject.Find("audio_PersistentSounds");
		script_PersistentSounds = (audio_PersistentSounds)soundsObject.GetComponent(typeof(audio_PersistentSounds));
		// The portal is created once here and kept hidden until StartAnimation reveals it near the
		// end of the sequence.
		portalObj = (Transform)RuntimeServices.Coerce(RuntimeServices.GetProperty(UnityEngine.Object.Instantiate(portalPrefab), "transform"), typeof(Transform));
		RenderingState(portalObj, false);
		// GetComponentInChildren returns the portal root's own Transform, and enumerating a
		// Transform visits only its direct children, so skn_gate has to sit directly under the
		// portal root.
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(portalObj.gameObject.GetComponentInChildren(typeof(Transform)));
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (RuntimeServices.EqualityOperator(RuntimeServices.GetProperty(current, "name"), "skn_gate"))
			{
				portalSkin = (Transform)RuntimeServices.Coerce(current, typeof(Transform));
				UnityRuntimeServices.Update(enumerator, current);
			}
		}
		karmaKube = new Transform[5];
		// Scans the whole hierarchy under this object by exact name; the soldier and gunfire
		// matches also require a specific parent name, and both gunfire meshes must be under
		// soldier1.
		object children = gameObject.GetComponentsInChildren(typeof(Transform));
		// Markers pSphere1 to pSphere5 map to indexes 0 to 4 and are used only to place the cubes.
		Transform[] spawnMarkers = new Transform[5];
		IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator(children);
		while (enumerator2.MoveNext())
		{
			Transform transform = (Transform)RuntimeServices.Coerce(enumerator2.Current, typeof(Transform));
			if (transform.name == "gate1:mesh_gate")
			{
				gateMesh = transform;
				UnityRuntimeServices.Update(enumerator2, transform);
			}
			else if (transform.name == "soldier_ref:mesh_soldier" && transform.parent.name == "soldier1")
			{
				soldier1 = transform;
				UnityRuntimeServices.Update(enumerator2, transform);
			}
			else if (transform.name == "soldier_ref1:mesh_soldier" && transform.parent.name == "soldier2")
			{
				soldier2 = transform;
				UnityRuntimeServices.Update(enumerator2, transform);
			}
			else if (transform.name == "soldier_ref2:mesh_soldier" && transform.parent.name == "soldier3")
			{
				soldier3 = transform;
				UnityRuntimeServices.Update(enumerator2, transform);
			}
			else if (transform.name == "soldier_ref:mesh_gunfire1" && transform.parent.name == "soldier1")
			{
				soldierGunfire1 = transform;
				UnityRuntimeServices.Update(enumerator2, transform);
			}
			else if (transform.name == "soldier_ref:mesh_gunfire2" && transform.parent.name == "soldier1")
			{
				soldierGunfire2 = transform;
				UnityRuntimeServices.Update(enumerator2, transform);
			}
			else if (transform.name == "monk_ref:mesh_monk")
			{
				monk = transform;
				UnityRuntimeServices.Update(enumerator2, transform);
			}
			else if (transform.name == "monk_ref:mesh_face")
			{
				monkFace = transform;
				UnityRuntimeServices.Update(enumerator2, transform);
			}
			else if (transform.name == "pSphere1")
			{
				spawnMarkers[0] = transform;
				UnityRuntimeServices.Update(enumerator2, transform);
			}
			else if (transform.name == "pSphere2")
			{
				spawnMarkers[1] = transform;
				UnityRuntimeServices.Update(enumerator2, transform);
			}
			else if (transform.name == "pSphere3")
			{
				spawnMarkers[2] = transform;
				UnityRuntimeServices.Update(enumerator2, transform);
			}
			else if (transform.name == "pSphere4")
			{
				spawnMarkers[3] = transform;
				UnityRuntimeServices.Update(enumerator2, transform);
			}
			else if (transform.name == "pSphere5")
			{
				spawnMarkers[4] = transform;
				UnityRuntimeServices.Update(enumerator2, transform);
			}
		}
		// renderer.material gives this renderer its own material instance; keeping it is what lets
		// the coroutine undo the blankMaterial swaps. All six meshes must have been found above
		// for these reads to work.
		gateMat = gateMesh.renderer.material;
		soldier1Mat = soldier1.renderer.material;
		soldier2Mat = soldier2.renderer.material;
		soldier3Mat = soldier3.renderer.material;
		monkMat = monk.renderer.material;
		monkFaceMat = monkFace.renderer.material;
		// Spawns one cube per marker with no rotation; the cubes are not parented to this object.
		for (int i = 0; i < 5; i = checked(i + 1))
		{
			karmaKube[RuntimeServices.NormalizeArrayIndex(karmaKube, i)] = (Transform)RuntimeServices.Coerce(RuntimeServices.GetProperty(UnityEngine.Object.Instantiate(karmaKubePrefab, spawnMarkers[RuntimeServices.NormalizeArrayIndex(spawnMarkers, i)].transform.position, Quaternion.identity), "transform"), typeof(Transform));
		}
	}

	public void Update()
	{
		// Range with integer bounds excludes the max, so num is 0 or 1 with even odds. Both
		// flashes then go fully transparent (alpha 0) or fully opaque (alpha 1) together, which
		// gives a per-frame flicker.
		if (doGunfire)
		{
			int num = UnityEngine.Random.Range(0, 2);
			soldierGunfire1.renderer.material = gunfireMaterial;
			soldierGunfire2.renderer.material = gunfireMaterial;
			if (num < 1)
			{
				soldierGunfire1.renderer.material.color = new Vector4(1f, 1f, 1f, 0f);
				soldierGunfire2.renderer.material.color = new Vector4(1f, 1f, 1f, 0f);
			}
			else
			{
				soldierGunfire1.renderer.material.color = new Vector4(1f, 1f, 1f, 1f);
				soldierGunfire2.renderer.material.color = new Vector4(1f, 1f, 1f, 1f);
			}
		}
	}

	/// <summary>
	/// Spawns the explosion at the cube's position, fires one burst from each emitter and schedules
	/// cleanup. The cube itself is left for the caller to remove.
	/// </summary>
	public void DoExplosion(Transform karmaKube, bool soundEnabled)
	{
		GameObject explosion = (GameObject)UnityEngine.Object.Instantiate(karmaKubeExplosionPrefab, karmaKube.position, Quaternion.identity);
		// As in Init, only the direct children of the explosion root are checked for emitters.
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(explosion.GetComponentInChildren(typeof(Transform)));
		while (enumerator.MoveNext())
		{
			Transform transform = (Transform)RuntimeServices.Coerce(enumerator.Current, typeof(Transform));
			if ((bool)transform.particleEmitter)
			{
				// The pickup sound is looked up, and started when requested, once for each emitter
				// child found.
				object pickupSound = explosion.GetComponentInChildren(typeof(audio_KarmaCube_Pickup));
				if (soundEnabled)
				{
					UnityRuntimeServices.Invoke(pickupSound, "StartSound", new object[0], typeof(MonoBehaviour));
				}
				// Turning off continuous emission and then calling Emit yields a single burst
				// instead of a steady stream.
				transform.particleEmitter.emit = false;
				UnityRuntimeServices.Update(enumerator, transform);
				transform.particleEmitter.Emit();
				UnityRuntimeServices.Update(enumerator, transform);
			}
		}
		// Six seconds lets the burst play out before the whole explosion object is removed.
		UnityEngine.Object.Destroy(explosion.gameObject, 6f);
	}

	/// <summary>
	/// Explodes the cube silently and destroys it; StartAnimation calls this with each of the five
	/// indexes once, in the order 0, 1, 3, 4, 2.
	/// </summary>
	public void PickUp(int number)
	{
		DoExplosion(karmaKube[RuntimeServices.NormalizeArrayIndex(karmaKube, number)], false);
		UnityEngine.Object.Destroy(karmaKube[RuntimeServices.NormalizeArrayIndex(karmaKube, number)].gameObject);
	}

	/// <summary>
	/// Each yield holds the current step for the given seconds, so the delays line up with clips
	/// part1 to part7 and the sound cues. doneFunction is invoked with no arguments after the final
	/// restore.
	/// </summary>
	public IEnumerator StartAnimation(object doneFunction)
	{
		animation.Play("part1");
		script_PersistentSounds.StartCoroutine_Auto(script_PersistentSounds.PlayAnimationSounds1());
		// The gate vanishes as the first clip starts and gets its saved material back only at the
		// very end.
		gateMesh.renderer.material = blankMaterial;
		yield return new WaitForSeconds(1f);
		PickUp(0);
		yield return new WaitForSeconds(2f);
		PickUp(1);
		yield return new WaitForSeconds(3f);
		PickUp(3);
		yield return new WaitForSeconds(0.3f);
		monk.renderer.material = blankMaterial;
		monkFace.renderer.material = blankMaterial;
		yield return new WaitForSeconds(1.6f);
		// Update flickers the gunfire for 0.6 seconds. Afterwards both flashes are left on
		// blankMaterial with alpha 0 so they stay hidden.
		doGunfire = true;
		yield return new WaitForSeconds(0.6f);
		doGunfire = false;
		soldierGunfire1.renderer.material = blankMaterial;
		soldierGunfire2.renderer.material = blankMaterial;
		soldierGunfire1.renderer.material.color = new Vector4(1f, 1f, 1f, 0f);
		soldierGunfire2.renderer.material.color = new Vector4(1f, 1f, 1f, 0f);
		yield return new WaitForSeconds(1.5f);
		// The soldiers vanish one after another, 0.1 seconds apart.
		soldier1.renderer.material = blankMaterial;
		yield return new WaitForSeconds(0.1f);
		soldier2.renderer.material = blankMaterial;
		yield return new WaitForSeconds(0.1f);
		soldier3.renderer.material = blankMaterial;
		animation.Stop();
		animation.Play("part2");
		monk.renderer.material = monkMat;
		monkFace.renderer.material = monkFaceMat;
		yield return new WaitForSeconds(0.4f);
		script_PersistentSounds.PlayAnimationSounds2();
		yield return new WaitForSeconds(1.73f);
		monk.renderer.material = blankMaterial;
		monkFace.renderer.material = blankMaterial;
		animation.Stop();
		animation.Play("part4");
		soldier1.renderer.material = soldier1Mat;
		soldier2.renderer.material = soldier2Mat;
		soldier3.renderer.material = soldier3Mat;
		yield return new WaitForSeconds(1.05f);
		soldier1.renderer.material = blankMaterial;
		// Unlike the other clip changes, this one blends into part5 instead of cutting to it.
		animation.CrossFade("part5");
		yield return new WaitForSeconds(0.2f);
		soldier2.renderer.material = blankMaterial;
		yield return new WaitForSeconds(0.1f);
		soldier3.renderer.material = blankMaterial;
		yield return new WaitForSeconds(1f);
		animation.Stop();
		animation.Play("part6");
		monk.renderer.material = monkMat;
		monkFace.renderer.material = monkFaceMat;
		yield return new WaitForSeconds(0.2f);
		// The last two pickups lead into the portal: appear plays once, its sound starts, and its
		// renderers, hidden since Init, are switched on.
		PickUp(4);
		yield return new WaitForSeconds(0.6f);
		PickUp(2);
		portalObj.animation.Stop();
		portalObj.animation.wrapMode = WrapMode.Once;
		portalObj.animation.Play("appear");
		script_PersistentSounds.StartCoroutine_Auto(script_PersistentSounds.IntroPortalAppear());
		RenderingState(portalObj, true);
		yield return new WaitForSeconds(1.5f);
		monk.renderer.material = blankMaterial;
		monkFace.renderer.material = blankMaterial;
		portalObj.animation.Play("disappear");
		animation.Stop();
		animation.Play("part7");
		yield return new WaitForSeconds(0.1f);
		soldier1.renderer.material = soldier1Mat;
		soldier2.renderer.material = soldier2Mat;
		soldier3.renderer.material = soldier3Mat;
		gateMesh.renderer.material = blankMaterial;
		// Stopping emission lets the portal's existing particles die out while the disappear clip
		// runs.
		foreach (Transform child in portalObj.gameObject.GetComponentsInChildren(typeof(Transform)))
		{
			if ((bool)child.particleEmitter)
			{
				child.particleEmitter.emit = false;
			}
		}
		yield return new WaitForSeconds(0.57f);
		script_PersistentSounds.StartCoroutine_Auto(script_PersistentSounds.IntroPortalDisappear());
		// Polls once per frame until the disappear clip finishes, then hides only the portal
		// skin's renderers.
		while (portalObj.animation.IsPlaying("disappear"))
		{
			yield return null;
		}
		RenderingState(portalSkin, false);
		// After a 13.5 second hold, every saved material is restored and the portal is destroyed
		// before the callback runs.
		yield return new WaitForSeconds(13.5f);
		soldier1.renderer.material = soldier1Mat;
		soldier2.renderer.material = soldier2Mat;
		soldier3.renderer.material = soldier3Mat;
		gateMesh.renderer.material = gateMat;
		monk.renderer.material = monkMat;
		monkFace.renderer.material = monkFaceMat;
		UnityEngine.Object.Destroy(portalObj.gameObject);
		RuntimeServices.InvokeCallable(doneFunction, new object[0]);
	}

	public void Main()
	{
	}
}
