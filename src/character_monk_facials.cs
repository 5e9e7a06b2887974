/*
 * Same face swap as the plain character version, except the dead material is applied half a second
 * after the call.
 */
using UnityEngine;
using UnityScript.Lang;
using System.Collections;

[System.Serializable]
public class character_monk_facials : MonoBehaviour
{
	public Material facialDead;
	public Material facialAlive;
	
	/// <summary>
	/// Runs as a coroutine, so callers must start it with StartCoroutine; the 0.5 second wait comes
	/// before the search and the material change.
	/// </summary>
	public IEnumerator SetDead()
	{
		yield return new WaitForSeconds(0.5f);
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
