/*
 * Hides the children of cube parts that face away, using world-position tests and name suffixes.
 * HideBackface picks descendants of cube_root whose names end in Soldiers, Forrest_a, Forrest_b,
 * Forrest_c or Karmakube. It hides their children through the recursive
 * ChangeRenderingStateOfChildrenObjects, which matches children by parent name. HideCubes hides
 * the own renderers of cube_root's named children, and ChangeRenderingStateOfBackSideObjects
 * applies a chosen state to everything under backSide.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
[Serializable]
public class performance_CubeOptimizations : MonoBehaviour
{
	/// <summary>
	/// Set by the scene; ChangeRenderingStateOfBackSideObjects depends on it.
	/// </summary>
	public	GameObject	backSide;
	/// <summary>
	/// Grid size for HideBackface's far-face test: objects with z above gridLength - 0.6 count as
	/// lying on that face.
	/// </summary>
	public	int	gridLength;
	public performance_CubeOptimizations() //Constructor
	{
		backSide = null;
	}
	public virtual void ChangeRenderingStateOfBackSideObjects(bool renderingState)
	{
		ChangeRenderingStateOfChildrenObjects(renderingState, backSide.transform);
	}
	public virtual void HideBackface(GameObject cube_root)
	{
		System.Collections.IEnumerator tempEnumerator5 = UnityRuntimeServices.GetEnumerator(cube_root.transform.GetComponentsInChildren(typeof(Transform)));
		Transform childCube;
		while (tempEnumerator5.MoveNext())
		{
			childCube = (Transform)RuntimeServices.Coerce(tempEnumerator5.Current,typeof(Transform));
			if (childCube.transform.name.EndsWith("Soldiers")
			|| childCube.transform.name.EndsWith("Forrest_a")
			|| childCube.transform.name.EndsWith("Forrest_b")
			|| childCube.transform.name.EndsWith("Forrest_c")
			|| childCube.transform.name.EndsWith("Karmakube"))
			{	//change renderer
				// The two empty branches fall through to hiding, while the else-if chain skips an
				// object unless x < -0.1, y < 1.9 and z > 0.1; with gridLength 4, an object at
				// (-0.5, 1, 2) fails the first two tests, passes the last three and is hidden.
				if (childCube.transform.position.z > gridLength - 0.6f && childCube.transform.position.y < 1.9f && childCube.transform.position.x < 1.9f)
				{
				}
				else if (childCube.transform.position.y < 0.1f*-1 && childCube.transform.position.x < 1.9f && childCube.transform.position.z > 0.1f)
				{
				}
				else if (!(childCube.transform.position.x < 0.1f*-1))
				{
					continue;
				}
				else if (!(childCube.transform.position.y < 1.9f))
				{
					continue;
				}
				else if (!(childCube.transform.position.z > 0.1f))
				{
					continue;
				}
				// Only the matched object's children change; its own renderer is left as it is.
				ChangeRenderingStateOfChildrenObjects(false,childCube);
				UnityRuntimeServices.Update(tempEnumerator5, childCube);
			}		
		}
	}
	public virtual void ChangeRenderingStateOfChildrenObjects(bool renderingState, Transform gameCell)
	{
		System.Collections.IEnumerator tempEnumerator6 = UnityRuntimeServices.GetEnumerator(gameCell.transform.GetComponentInChildren(typeof(Transform)));
		Transform childCube;
		while (tempEnumerator6.MoveNext())
		{
			childCube = (Transform)RuntimeServices.Coerce(tempEnumerator6.Current,typeof(Transform));
			// Uses the same parent-name test and recursion as in performance_Combine_outro, so
			// cube_Box objects keep their state while their subtrees change.
			if ((bool)childCube.parent && childCube.parent.name == gameCell.name)
			{	//change renderer				
				if (childCube.name != "cube_Box")
				{
					if ((bool)childCube.gameObject.renderer)
					{
						childCube.gameObject.renderer.enabled =renderingState;
						UnityRuntimeServices.Update(tempEnumerator6, childCube);
					}
					if ((bool)childCube.light)
					{
						childCube.light.enabled = renderingState;
						UnityRuntimeServices.Update(tempEnumerator6, childCube);
					}
				}	
				ChangeRenderingStateOfChildrenObjects(renderingState,childCube);
				UnityRuntimeServices.Update(tempEnumerator6, childCube);	
			}		
		}
	}
	public virtual void HideCubes(GameObject cube_root)
	{
		System.Collections.IEnumerator tempEnumerator7 = UnityRuntimeServices.GetEnumerator(cube_root.transform.GetComponentsInChildren(typeof(Transform)));
		Transform childCube;
		while (tempEnumerator7.MoveNext())
		{
			childCube = (Transform)RuntimeServices.Coerce(tempEnumerator7.Current,typeof(Transform));
			// Only objects whose parent carries cube_root's name are hidden, and only their own
			// renderer; their children are untouched.
			if ((bool)childCube.parent && childCube.parent.name == cube_root.name)
			{
				print(RuntimeServices.op_Addition("Hiding box: ", childCube.name.ToString()));
				UnityRuntimeServices.Update(tempEnumerator7, childCube);
				if ((bool)childCube.gameObject.renderer)
				{
					childCube.gameObject.renderer.enabled =false;
					UnityRuntimeServices.Update(tempEnumerator7, childCube);
				}
			}		
		}
	}
	public virtual void Main()
	{
	}
}
