/*
 * Makes the outro soldiers' gunfire flicker every frame while shooting is on: StartShooting and
 * StopShooting toggle a flag that Update reads, and StopShooting also hides the flashes at once.
 */
using UnityEngine;
using UnityScript.Lang;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class character_soldier_fire_outro : MonoBehaviour
{
	public Material shootingMaterial;
	private bool startedShooting = false;
	/// <summary>
	/// Holds this object's own Transform, cached in Start; Update enumerates it to reach the direct
	/// children.
	/// </summary>
	private object soldiersGunFire;
	
	public void Start()
	{
		soldiersGunFire = gameObject.GetComponentInChildren(typeof(Transform));
	}
	
	public void Update()
	{
		if (startedShooting)
		{
			IEnumerator enu = UnityRuntimeServices.GetEnumerator(soldiersGunFire);
			Transform transform;
			int x;
			while (enu.MoveNext())
			{
				transform = (Transform)enu.Current;
				// Only children whose names contain either gunfire marker flicker; each frame,
				// each one is set opaque or transparent with equal odds, since Random.Range(0,2)
				// returns 0 or 1.
				if (transform.name.Contains("gunfire2_4") 
				|| transform.name.Contains("gunfire1_4"))
				{
					transform.renderer.material = shootingMaterial;
					UnityRuntimeServices.Update(enu, transform);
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
	}
	
	public void StartShooting()
	{
		startedShooting = true;
	}
	
	public void StopShooting()
	{
		// Clearing the flag first keeps Update from showing a flash on later frames.
		startedShooting = false;
		object transforms = gameObject.GetComponentInChildren(typeof(Transform));
		IEnumerator enu = UnityRuntimeServices.GetEnumerator(transforms);
		Transform transform;
		while (enu.MoveNext())
		{
			transform = (Transform)enu.Current;
			if (transform.name.Contains("gunfire2_4") 
			|| transform.name.Contains("gunfire1_4"))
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
