/*
 * Merges the meshes under this object into one mesh per material, and can undo that. Start first
 * finds the highest rounded child height as gridLength and then combines straight away. DoCombine
 * groups every enabled source mesh by shared material in a Hashtable and hides the sources. It
 * writes the merged result onto this object when there is one material, or onto new "Combined
 * mesh" children when there are several. DoUnCombine reverses both layouts by keying on those same
 * names. HideBackface and ChangeRenderingStateOfChildrenObjects switch renderers and lights off by
 * position and hierarchy, and HideBackface relies on the gridLength that Start sets.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
[Serializable]
public class performance_Combine_outro : MonoBehaviour
{
	/// <summary>
	/// Passed unchanged to every MeshCombineUtility.Combine call; the constructor turns it on.
	/// </summary>
	public	bool	generateTriangleStrips;
	/// <summary>
	/// Largest rounded y among this object's children, set in Start; HideBackface treats cells at
	/// that height, or at that x, as outer faces it keeps.
	/// </summary>
	private	int	gridLength;
	public performance_Combine_outro() //Constructor
	{
		generateTriangleStrips = true;
	}
	public virtual void Start()
	{
		gridLength = 0;
		// GetComponentInChildren returns this object's own Transform, and enumerating a Transform
		// walks its children, so the loop visits this object's children.
		System.Collections.IEnumerator tempEnumerator1 = UnityRuntimeServices.GetEnumerator(GetComponentInChildren(typeof(Transform)));
		System.Object ent;
		while (tempEnumerator1.MoveNext())
		{
			ent = tempEnumerator1.Current;
			// Only a child above the current maximum updates it, so gridLength ends as the largest
			// rounded height; children at y 0, 1, 2 and 3 give 3, while a single child at 2.4
			// gives 2.
			if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", RuntimeServices.GetProperty(RuntimeServices.GetProperty(RuntimeServices.GetProperty(ent,"transform"),"position"),"y"), gridLength)))
			{
				gridLength = checked((int)Mathf.Round(RuntimeServices.UnboxSingle(RuntimeServices.GetProperty(RuntimeServices.GetProperty(RuntimeServices.GetProperty(ent,"transform"),"position"),"y"))));
				UnityRuntimeServices.Update(tempEnumerator1, ent);
			}
		}
		DoCombine();
	}
	public virtual void DoCombine()
	{
		// Includes this object's own MeshFilter if it has one, plus every descendant's.
		System.Object arr = GetComponentsInChildren(typeof(MeshFilter));
		// Multiplying by this matrix turns each child's local-to-world matrix into
		// child-to-this-object space, so the merged mesh lines up when drawn with this object's
		// Transform.
		Matrix4x4 myTransform = transform.worldToLocalMatrix;
		// Maps each shared Material to an ArrayList of the MeshInstance entries that use it.
		System.Collections.Hashtable hash = new System.Collections.Hashtable();
		for (int i = 0; RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", i, RuntimeServices.GetProperty(arr, "Length"))); i = checked(i + 1))
		{
			MeshFilter meshFilter = ((MeshFilter)RuntimeServices.Coerce(RuntimeServices.GetSlice(arr, "", new System.Object[]{ i}), typeof( MeshFilter)));
			// Objects named cube_Box are only hidden and never merged.
			if (meshFilter.transform.name == "cube_Box")
				meshFilter.renderer.enabled = false;
			else
			{
				Renderer curRenderer = (Renderer)RuntimeServices.Coerce(RuntimeServices.GetProperty(RuntimeServices.GetSlice(arr, "", new System.Object[]{ i}),"renderer"),typeof(Renderer));
				MeshCombineUtility.MeshInstance instance = new MeshCombineUtility.MeshInstance();
				instance.mesh = meshFilter.sharedMesh;
				// Skips sources with no renderer, a disabled renderer or no mesh, so parts that
				// are already hidden are not brought back inside the merged mesh.
				if (curRenderer != null && curRenderer.enabled && instance.mesh != null)
				{
					instance.transform = myTransform * meshFilter.transform.localToWorldMatrix;
					Material[] materials = curRenderer.sharedMaterials;
					for (int m = 0; m < materials.Length; m = checked(m + 1))
					{
						// Material slot m takes submesh m, clamped to the last submesh; three
						// materials on a mesh with two submeshes give indexes 0, 1 and 1.
						instance.subMeshIndex = System.Math.Min(m, checked(instance.mesh.subMeshCount - 1));
						// Materials are looked up by reference, so objects sharing one Material
						// land in one list.
						System.Object objects = hash[materials[RuntimeServices.NormalizeArrayIndex(materials, m)]];
						if (!RuntimeServices.EqualityOperator(objects, null))
						{
							UnityRuntimeServices.Invoke(objects,"Add",new System.Object[]{instance},typeof(MonoBehaviour));
						}
						else
						{
							objects = new System.Collections.ArrayList();
							UnityRuntimeServices.Invoke(objects,"Add",new System.Object[]{instance},typeof(MonoBehaviour));
							hash.Add(materials[RuntimeServices.NormalizeArrayIndex(materials, m)], (System.Collections.ArrayList)objects);
						}
					}
					// The source is hidden only after all its materials are queued; its merged
					// copy then draws in its place.
					curRenderer.enabled = false;
				}
			}
		}
		System.Collections.IEnumerator tempEnumerator2 = UnityRuntimeServices.GetEnumerator(hash);
		while (tempEnumerator2.MoveNext())
		{
			System.Collections.DictionaryEntry de = (System.Collections.DictionaryEntry)tempEnumerator2.Current;
			UnityRuntimeServices.Update(tempEnumerator2, de);
			System.Object combinedMeshes = UnityRuntimeServices.Invoke(de.Value,"ToArray",new System.Object[]{typeof(MeshCombineUtility.MeshInstance)},typeof(MonoBehaviour));
			// With one material, the merged mesh goes on this object itself, and a MeshFilter and
			// MeshRenderer are added when missing.
			if (hash.Count == 1)
			{
				if (RuntimeServices.EqualityOperator(GetComponent(typeof(MeshFilter)), null))
					gameObject.AddComponent(typeof(MeshFilter));
				if (!RuntimeServices.ToBool(GetComponent("MeshRenderer")))
					gameObject.AddComponent("MeshRenderer");
				MeshFilter filter = ((MeshFilter)(GetComponent(typeof(MeshFilter))));
				filter.mesh = MeshCombineUtility.Combine((MeshCombineUtility.MeshInstance[])RuntimeServices.Coerce(combinedMeshes,typeof(MeshCombineUtility.MeshInstance[])),generateTriangleStrips);
				renderer.material = (Material)RuntimeServices.Coerce(de.Key,typeof(Material));
				UnityRuntimeServices.Update(tempEnumerator2, de);
				// Re-enabled because this object's renderer was switched off above if its own
				// filter was gathered as a source.
				renderer.enabled = true;
			}
			else
			{
				// With several materials, each material gets its own child; identity local scale,
				// rotation and position keep that child in this object's space, which matches the
				// instance transforms built above.
				GameObject go = new GameObject("Combined mesh");
				go.transform.parent = transform;
				go.transform.localScale = Vector3.one;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localPosition = Vector3.zero;
				go.AddComponent(typeof(MeshFilter));
				go.AddComponent("MeshRenderer");
				go.renderer.material = (Material)RuntimeServices.Coerce(de.Key,typeof(Material));
				UnityRuntimeServices.Update(tempEnumerator2, de);
				MeshFilter filter = ((MeshFilter)(go.GetComponent(typeof(MeshFilter))));
				filter.mesh = MeshCombineUtility.Combine((MeshCombineUtility.MeshInstance[])RuntimeServices.Coerce(combinedMeshes,typeof(MeshCombineUtility.MeshInstance[])),generateTriangleStrips);
			}
		}
	}
	public virtual void HideBackface()
	{
		// GetComponentsInChildren yields this object and all descendants, but the parent-name test
		// keeps only objects whose parent is named like this object.
		System.Collections.IEnumerator tempEnumerator3 = UnityRuntimeServices.GetEnumerator(transform.GetComponentsInChildren(typeof(Transform)));
		Transform childCube;
		while (tempEnumerator3.MoveNext())
		{
			childCube = (Transform)RuntimeServices.Coerce(tempEnumerator3.Current,typeof(Transform));
			if ((bool)childCube.parent && childCube.parent.name == transform.name)
			{	//change renderer
				// Cells on the z = 0 face, the top row (y = gridLength) or the x = gridLength face
				// are left alone here; with gridLength 3, a cell at (1, 1, 1) matches none of them
				// and has its renderer, light and descendants hidden.
				if (Mathf.Round(childCube.position.z) == 0)
				{
				}
				else if (Mathf.Round(childCube.position.y) == gridLength)
				{
				}
				else if (Mathf.Round(childCube.position.x) == gridLength)
				{
				}
				else
				{
					if ((bool)childCube.gameObject.renderer)
					{
						childCube.gameObject.renderer.enabled = false;
						UnityRuntimeServices.Update(tempEnumerator3, childCube);
					}
					if ((bool)childCube.light)
					{
						childCube.light.enabled = false;
						UnityRuntimeServices.Update(tempEnumerator3, childCube);
					}
					ChangeRenderingStateOfChildrenObjects(false,childCube);
					UnityRuntimeServices.Update(tempEnumerator3, childCube);
				}
				// Runs for every matched cell whichever branch was taken, so each cell's own
				// renderer ends up off, while outer cells keep their children visible.
				if ((bool)childCube.gameObject.renderer)
				{
                    childCube.gameObject.renderer.enabled= false;
					UnityRuntimeServices.Update(tempEnumerator3, childCube);					
				}
							
			}		
		}
	}
	public virtual void ChangeRenderingStateOfChildrenObjects(bool renderingState, Transform gameCell)
	{
		// Enumerates gameCell's children; the parent-name test then keeps those whose parent
		// shares gameCell's name.
		System.Collections.IEnumerator tempEnumerator4 = UnityRuntimeServices.GetEnumerator(gameCell.transform.GetComponentInChildren(typeof(Transform)));
		Transform childCube;
		while (tempEnumerator4.MoveNext())
		{
			childCube = (Transform)RuntimeServices.Coerce(tempEnumerator4.Current,typeof(Transform));
			if ((bool)childCube.parent && childCube.parent.name == gameCell.name)
			{	//change renderer				
				// cube_Box objects keep their renderer and light state, yet the recursion below
				// still descends into them.
				if (childCube.name != "cube_Box")
				{
					if ((bool)childCube.gameObject.renderer)
					{
						childCube.gameObject.renderer.enabled =renderingState;
						UnityRuntimeServices.Update(tempEnumerator4, childCube);
					}
					if ((bool)childCube.light)
					{
						childCube.light.enabled = renderingState;
						UnityRuntimeServices.Update(tempEnumerator4, childCube);
					}
				}				
				// Recurses on every matched child, so the whole subtree under gameCell takes
				// renderingState, except the cube_Box objects themselves.
				ChangeRenderingStateOfChildrenObjects(renderingState,childCube);
				UnityRuntimeServices.Update(tempEnumerator4, childCube);
			}		
		}
	}
	/// <summary>
	/// Turns the source renderers back on, removes the combined child objects and hides this
	/// object's own renderer.
	/// </summary>
	public virtual void DoUnCombine()
	{
		System.Object arr = GetComponentsInChildren(typeof(MeshFilter));
		Matrix4x4 myTransform = transform.worldToLocalMatrix;
		System.Collections.Hashtable hash = new System.Collections.Hashtable();
		for (int i = 0; RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", i, RuntimeServices.GetProperty(arr, "Length"))); i = checked(i + 1))
		{
			System.Object meshFilter = RuntimeServices.GetSlice(arr, "", new System.Object[]{i});
			// Uses the same name rules as DoCombine: cube_Box objects are left hidden and skipped.
			if (RuntimeServices.EqualityOperator(RuntimeServices.GetProperty(RuntimeServices.GetProperty(meshFilter,"transform"),"name"),"cube_Box"))
			{
				continue;
			}
			// The children that a combine with several materials made go.
			if (RuntimeServices.EqualityOperator(RuntimeServices.GetProperty(RuntimeServices.GetProperty(meshFilter,"transform"),"name"),"Combined mesh"))
			{
				UnityEngine.Object.Destroy((UnityEngine.Object)RuntimeServices.Coerce(RuntimeServices.GetProperty(meshFilter,"gameObject"),typeof(UnityEngine.Object)));
				continue;
			}
			System.Object curRenderer = RuntimeServices.GetProperty(meshFilter, "renderer");
			// Every other filter's renderer is turned back on, including this object's own when a
			// single-material combine put a mesh there.
			RuntimeServices.SetProperty(curRenderer, "enabled", true);
			UnityRuntimeServices.PropagateValueTypeChanges(new UnityRuntimeServices.ValueTypeChange[]{new UnityRuntimeServices.MemberValueTypeChange(meshFilter, "renderer", curRenderer)});
		}
		System.Object particleFilter = gameObject.GetComponent(typeof(MeshFilter));		
		// After a combine with several materials this object has no filter or renderer of its own.
		if (RuntimeServices.ToBool(particleFilter))
			UnityRuntimeServices.Invoke(particleFilter,"Destroy",new System.Object[]{particleFilter},typeof(MonoBehaviour));
		// This must follow the loop, because the loop may have re-enabled this object's renderer.
		if ((bool)gameObject.renderer)
			gameObject.renderer.enabled = false;
	}
	public virtual void Main()
	{
	}
}
