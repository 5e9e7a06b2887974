/*
 * Shows or hides soldier muzzle flashes by giving child renderers a shooting material and setting
 * that material's alpha.
 */
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class character_soldier_fire : MonoBehaviour
{
	public Material shootingMaterial;
	
	public void StartShooting()
	{
		// Enumerating the object's own Transform visits its direct children; the walking particles
		// child is skipped, and so is any child without a renderer.
		object transforms = gameObject.GetComponentInChildren(typeof(Transform));
		IEnumerator enu = UnityRuntimeServices.GetEnumerator(transforms);
		Transform transform;
		int x;
		while (enu.MoveNext())
		{
			transform = (Transform)enu.Current;
			if (transform.name != "particles_soldier_walk" && RuntimeServices.ToBool(transform.renderer))
			{
				transform.renderer.material = shootingMaterial;
				UnityRuntimeServices.Update(enu, transform);
				// With integer bounds Random.Range excludes the upper one, so x is 0 or 1 and each
				// child is hidden or shown with equal odds on every call.
				x = Random.Range(0,2);
				if (x < 1)
				{
					transform.renderer.material.color = new Vector4(1,1,1,0);
					UnityRuntimeServices.Update(enu, transform);
				}
				else
				{
					transform.renderer.material.color = new Vector4(1,1,1,1);
					UnityRuntimeServices.Update(enu, transform);
				}
			}
		}
	}
	
	public void StopShooting()
	{
		// Visits the same children as StartShooting, but leaves all of them fully transparent.
		object transforms = gameObject.GetComponentInChildren(typeof(Transform));
		IEnumerator enu = UnityRuntimeServices.GetEnumerator(transforms);
		Transform transform;
		while (enu.MoveNext())
		{
			transform = (Transform)enu.Current;
			if (transform.name != "particles_soldier_walk" && RuntimeServices.ToBool(transform.renderer))
			{
				transform.renderer.material = shootingMaterial;
				UnityRuntimeServices.Update(enu, transform);
				transform.renderer.material.color = new Vector4(1,1,1,0);
				UnityRuntimeServices.Update(enu, transform);
			}
		}
	}
	
	public void Main()
	{
	}
}
