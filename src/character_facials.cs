/*
 * Swaps a character's face material between a dead look and an alive look, both set in the
 * inspector.
 */
using UnityEngine;
using UnityScript.Lang;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class character_facials : MonoBehaviour
{
	public Material facialDead;
	public Material facialAlive;
			
	public void SetDead()
	{
		// Searches this object and every active descendant, so the face mesh is found at any
		// depth; only a transform with exactly this name is changed.
		object transforms  = gameObject.GetComponentsInChildren(typeof(Transform));
		IEnumerator enu = UnityRuntimeServices.GetEnumerator(transforms);
		Transform transform;
		while (enu.MoveNext())
		{
			transform = (Transform)enu.Current;
			if (transform.name == "monk_ref:mesh_face")
			{
				transform.renderer.material = facialDead;
				UnityRuntimeServices.Update(enu, transform);
			}
		}
	}
	
	public void SetAlive()
	{
		renderer.material = facialAlive;
	}
	
	public void Main()
	{
	}
}
