/*
 * Turns one slice of a cube of cells, the object named by cube_name, by taking the cube's direct
 * children that share a rounded x or z, parenting them to a temporary "Side" pivot at their
 * centre, and rotating that pivot a step at a time about axis. GroupRow or GroupColumn sets axis
 * and builds the pivot. RotateSide is called repeatedly until it returns true. UnGroupSide, which
 * the next grouping also calls, turns soldiers, returns the cells to the cube and destroys the
 * pivot. side_obj and axis are the state these calls share, and GetTopGrid's row count is the
 * position bound that decides which soldiers and trees hang, turn or land.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Needs performance_CubeOptimizations on the same object, which Awake fetches and GroupSide calls
/// after each grouping.
/// </summary>
[Serializable]
[RequireComponent(typeof(performance_CubeOptimizations))]
public class transformations_rotate : MonoBehaviour
{
	private performance_CubeOptimizations script_performanceCubeOptimizations = null;

	/// <summary>
	/// Set once in Awake. Its direct children are the cells that GetSideArray slices, and
	/// UnGroupSide returns cells here.
	/// </summary>
	private GameObject cube_root = null;

	/// <summary>
	/// The current pivot. UnGroupSide and RotateSide test it first, but the soldier and tree
	/// methods dereference it directly, so they need a grouped slice.
	/// </summary>
	private GameObject side_obj = null;

	/// <summary>
	/// Vector3.right after GroupRow and Vector3.forward after GroupColumn. The turning and
	/// animation methods compare it with these unit vectors, so any other value makes them skip
	/// every soldier and tree.
	/// </summary>
	private Vector3 axis = Vector3.forward;

	/// <summary>
	/// Instantiated by GroupSide as a flat plate and parented to the pivot, so it turns with the
	/// slice and is destroyed with it.
	/// </summary>
	public GameObject groundInsidePrefab;

	private string cube_name = "Cube";

	private UnityScript.Lang.Array soldiersThatHaveTurned = null;

	/// <summary>
	/// True from the first RotateSide step until a step snaps the pivot to its final angle.
	/// </summary>
	private bool cubeRotating = false;

	/// <summary>
	/// Snapshot of the pivot and all its descendants, taken by GroupRow and GroupColumn right after
	/// grouping.
	/// </summary>
	private object sideObj_cells;

	private tiles_cubeDefinitions script_cubeDefs;

	/// <summary>
	/// GameObject.Find only sees active objects. If none is named by cube_name, cube_root is null
	/// and the GetComponent call on it throws.
	/// </summary>
	public virtual void Awake()
	{
		cube_root = GameObject.Find(cube_name);
		script_performanceCubeOptimizations = (performance_CubeOptimizations)gameObject.GetComponent(typeof(performance_CubeOptimizations));
		script_cubeDefs = (tiles_cubeDefinitions)cube_root.GetComponent(typeof(tiles_cubeDefinitions));
	}

	public virtual void Update()
	{
		if (cubeRotating)
		{
		}
	}

	/// <summary>
	/// Returns the top layer as rows. GetSideArray with OrderByY and index 0 picks the cells with
	/// the highest rounded y, QuickSort orders them by x then z, and they are cut into consecutive
	/// rows, so in a full square layer each row shares one x. Every caller here reads only the row
	/// count, and each call rescans all of the cube's children.
	/// </summary>
	public virtual UnityScript.Lang.Array GetTopGrid()
	{
		UnityScript.Lang.Array cells = GetSideArray(new Func<Transform, float>(OrderByY), 0);
		cells = QuickSort(cells, new Func<Transform, Transform, float>(CompareCells));
		// This assumes the top layer holds a square count. For example, 9 cells give edgeLength = 3. A
		// count that is not square is truncated, and the leftover cells are never read.
		int edgeLength = (int)Mathf.Sqrt(cells.length);
		UnityScript.Lang.Array rows = new UnityScript.Lang.Array();
		int cellIndex = 0;
		for (int i = 0; i < edgeLength; i++)
		{
			Transform[] row = new Transform[edgeLength];
			for (int j = 0; j < edgeLength; j++)
			{
				row[RuntimeServices.NormalizeArrayIndex(row, j)] = (Transform)RuntimeServices.Coerce(cells[cellIndex++], typeof(Transform));
			}
			rows.Add(new UnityScript.Lang.Array(row));
		}
		return rows;
	}

	public virtual void GlowSide()
	{
	}

	/// <summary>
	/// Plays the hanging idle on soldiers under the pivot, matched by a name ending in "Soldiers",
	/// whose world y is below the top layer's row count less 0.5. With a row count of 2 that is y
	/// &lt; 1.5.
	/// </summary>
	public virtual void DoHangingAnimation()
	{
		object children = side_obj.transform.GetComponentsInChildren(typeof(Transform));
		IEnumerator enumerator = default(IEnumerator);
		try
		{
			enumerator = UnityRuntimeServices.GetEnumerator(children);
			while (enumerator.MoveNext())
			{
				Transform transform = (Transform)RuntimeServices.Coerce(enumerator.Current, typeof(Transform));
				if (!transform.transform.name.EndsWith("Soldiers"))
				{
					continue;
				}
				if (transform.transform.position.y < GetTopGrid().length - 0.5f)
				{
					transform.animation.CrossFade("hangs on the side idle");
					UnityRuntimeServices.Update(enumerator, transform);
				}
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = enumerator as IDisposable) != null)
			{
				disposable.Dispose();
			}
		}
	}

	/// <summary>
	/// Comparer for QuickSort: a negative result puts A first. Positions are rounded so float noise
	/// does not split a column, x decides first, and z breaks ties. For A at (1, _, 2) and B at (1,
	/// _, 0) the x difference is 0 and the result is 2, so B comes first.
	/// </summary>
	public virtual float CompareCells(Transform A, Transform B)
	{
		float xDifference = Mathf.Round(A.localPosition.x) - Mathf.Round(B.localPosition.x);
		if (xDifference == 0f)
		{
			return Mathf.Round(A.localPosition.z) - Mathf.Round(B.localPosition.z);
		}
		return xDifference;
	}

	/// <summary>
	/// Does nothing without a pivot. Otherwise it turns and idles the soldiers while they still sit
	/// under the pivot, then moves children named "cube_Box" back under the cube. Anything else
	/// left under the pivot, such as the inner ground plate, goes when the pivot is destroyed.
	/// </summary>
	public virtual void UnGroupSide()
	{
		if (side_obj)
		{
			DoSoldiersTurning();
			DoSoldiersHangingIdle();
			// GetComponentsInChildren returns an array, so reparenting cells inside the loop does
			// not disturb the iteration.
			object children = side_obj.transform.GetComponentsInChildren(typeof(Transform));
			IEnumerator enumerator = default(IEnumerator);
			try
			{
				enumerator = UnityRuntimeServices.GetEnumerator(children);
				while (enumerator.MoveNext())
				{
					Transform transform = (Transform)RuntimeServices.Coerce(enumerator.Current, typeof(Transform));
					// The parent-name test limits the move to objects whose parent carries the
					// pivot's name.
					if (transform.parent && transform.parent.name == side_obj.name && transform.name == "cube_Box")
					{
						transform.parent = cube_root.transform;
						UnityRuntimeServices.Update(enumerator, transform);
					}
				}
			}
			finally
			{
				IDisposable disposable;
				if ((disposable = enumerator as IDisposable) != null)
				{
					disposable.Dispose();
				}
			}
			// Destroy takes effect at the end of the frame. side_obj is not cleared here, and it
			// tests false only once the object is gone.
			UnityEngine.Object.Destroy(side_obj);
		}
	}

	/// <summary>
	/// axis must be set before GroupSide, which reads it to orient the inner ground plate.
	/// UnGroupSide runs inside GroupSide for the previous slice, so it also sees this new axis when
	/// it turns that slice's soldiers.
	/// </summary>
	public virtual void GroupRow(int rowNo, bool hideBackside)
	{
		axis = GetRowAxis();
		GroupSide(new Func<Transform, float>(OrderByX), rowNo, hideBackside);
		sideObj_cells = side_obj.transform.GetComponentsInChildren(typeof(Transform));
	}

	/// <summary>
	/// Like GroupRow, but slices by rounded local z and turns about Vector3.forward. columnNo
	/// indexes the distinct z values in ascending order, so 0 is the lowest z.
	/// </summary>
	public virtual void GroupColumn(int columnNo, bool hideBackside)
	{
		axis = GetColumnAxis();
		GroupSide(new Func<Transform, float>(OrderByZ), columnNo, hideBackside);
		sideObj_cells = side_obj.transform.GetComponentsInChildren(typeof(Transform));
	}

	/// <summary>
	/// Gives a new facing to each soldier under the pivot whose world y is below the row count plus
	/// 0.4, which is y &lt; 2.4 with a row count of 2. Transform.Rotate defaults to local space, so
	/// the turn is about the soldier's own up axis. The turn depends on axis and on the soldier's
	/// current forward, matched with Unity's approximate Vector3 equality, so only soldiers facing
	/// along a world axis turn.
	/// </summary>
	public virtual void DoSoldiersTurning()
	{
		object children = side_obj.transform.GetComponentsInChildren(typeof(Transform));
		IEnumerator enumerator = default(IEnumerator);
		try
		{
			enumerator = UnityRuntimeServices.GetEnumerator(children);
			while (enumerator.MoveNext())
			{
				Transform transform = (Transform)RuntimeServices.Coerce(enumerator.Current, typeof(Transform));
				if (!transform.transform.name.EndsWith("Soldiers"))
				{
					continue;
				}
				if (!(transform.transform.position.y < GetTopGrid().length + 0.4f))
				{
					continue;
				}
				// About x: facing +z turns -90, facing down turns 180, facing -x turns 90 and
				// facing +x turns -90. Facing -z or up is left alone.
				if (axis == new Vector3(1f, 0f, 0f))
				{
					if (!(transform.transform.forward == new Vector3(0f, 0f, -1f)) && transform.transform.forward == new Vector3(0f, 0f, 1f))
					{
						transform.transform.Rotate(new Vector3(0f, 1f, 0f), -90f);
						UnityRuntimeServices.Update(enumerator, transform);
					}
					else if (!(transform.transform.forward == new Vector3(0f, 1f, 0f)) && transform.transform.forward == new Vector3(0f, -1f, 0f))
					{
						transform.transform.Rotate(new Vector3(0f, 1f, 0f), 180f);
						UnityRuntimeServices.Update(enumerator, transform);
					}
					else if (transform.transform.forward == new Vector3(-1f, 0f, 0f))
					{
						transform.transform.Rotate(new Vector3(0f, 1f, 0f), 90f);
						UnityRuntimeServices.Update(enumerator, transform);
					}
					else if (transform.transform.forward == new Vector3(1f, 0f, 0f))
					{
						transform.transform.Rotate(new Vector3(0f, 1f, 0f), -90f);
						UnityRuntimeServices.Update(enumerator, transform);
					}
				}
				// About z: facing -z, +z or -x turns 90 and facing down turns 180. Facing up or +x
				// is left alone.
				if (!(axis == new Vector3(0f, 0f, 1f)))
				{
					continue;
				}
				if (transform.transform.forward == new Vector3(0f, 0f, -1f))
				{
					transform.transform.Rotate(new Vector3(0f, 1f, 0f), 90f);
					UnityRuntimeServices.Update(enumerator, transform);
				}
				else if (transform.transform.forward == new Vector3(0f, 0f, 1f))
				{
					transform.transform.Rotate(new Vector3(0f, 1f, 0f), 90f);
					UnityRuntimeServices.Update(enumerator, transform);
				}
				else if (!(transform.transform.forward == new Vector3(0f, 1f, 0f)))
				{
					if (transform.transform.forward == new Vector3(0f, -1f, 0f))
					{
						transform.transform.Rotate(new Vector3(0f, 1f, 0f), 180f);
						UnityRuntimeServices.Update(enumerator, transform);
					}
					else if (transform.transform.forward == new Vector3(-1f, 0f, 0f))
					{
						transform.transform.Rotate(new Vector3(0f, 1f, 0f), 90f);
						UnityRuntimeServices.Update(enumerator, transform);
					}
				}
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = enumerator as IDisposable) != null)
			{
				disposable.Dispose();
			}
		}
	}

	/// <summary>
	/// Cross-fades a turning clip on soldiers picked by world position. About x, these are soldiers
	/// with x at or above the row count plus 0.5, which is 2.5 for a row count of 2. About z, they
	/// are soldiers with z below -0.1.
	/// </summary>
	public virtual void DoSoldiersTurningAnimation()
	{
		object children = side_obj.transform.GetComponentsInChildren(typeof(Transform));
		IEnumerator enumerator = default(IEnumerator);
		try
		{
			enumerator = UnityRuntimeServices.GetEnumerator(children);
			while (enumerator.MoveNext())
			{
				Transform transform = (Transform)RuntimeServices.Coerce(enumerator.Current, typeof(Transform));
				if (!transform.transform.name.EndsWith("Soldiers"))
				{
					continue;
				}
				if (axis == new Vector3(1f, 0f, 0f) && !(transform.transform.position.x < GetTopGrid().length + 0.5f))
				{
					transform.animation.CrossFade("turns ccw");
					UnityRuntimeServices.Update(enumerator, transform);
				}
				if (axis == new Vector3(0f, 0f, 1f) && transform.transform.position.z < 0.1f * -1f)
				{
					transform.animation.CrossFade("turn");
					UnityRuntimeServices.Update(enumerator, transform);
				}
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = enumerator as IDisposable) != null)
			{
				disposable.Dispose();
			}
		}
	}

	/// <summary>
	/// Plays, without blending, the hanging idle on soldiers whose world y is below the row count
	/// plus 0.4. Both axis branches test the same bound, so nothing plays unless axis is
	/// Vector3.right or Vector3.forward.
	/// </summary>
	public virtual void DoSoldiersHangingIdle()
	{
		object children = side_obj.transform.GetComponentsInChildren(typeof(Transform));
		IEnumerator enumerator = default(IEnumerator);
		try
		{
			enumerator = UnityRuntimeServices.GetEnumerator(children);
			while (enumerator.MoveNext())
			{
				Transform transform = (Transform)RuntimeServices.Coerce(enumerator.Current, typeof(Transform));
				if (!transform.transform.name.EndsWith("Soldiers"))
				{
					continue;
				}
				if (axis == new Vector3(1f, 0f, 0f) && transform.transform.position.y < GetTopGrid().length + 0.4f)
				{
					transform.animation.Play("hangs on the side idle");
					UnityRuntimeServices.Update(enumerator, transform);
				}
				if (axis == new Vector3(0f, 0f, 1f) && transform.transform.position.y < GetTopGrid().length + 0.4f)
				{
					transform.animation.Play("hangs on the side idle");
					UnityRuntimeServices.Update(enumerator, transform);
				}
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = enumerator as IDisposable) != null)
			{
				disposable.Dispose();
			}
		}
	}

	/// <summary>
	/// Picks trees and soldiers under the pivot by position. About z, it takes those whose world x,
	/// to one decimal, is at least the row count plus 0.5. About x, it takes those whose world z is
	/// below -0.1. Trees, whose names end in Forrest_a, Forrest_b or Forrest_c, call TreesRotate on
	/// their audio_Props child by name and play a clip chosen by their forward. Soldiers call
	/// StartFallingDown on their audio_Soldier child and switch to landing.
	/// </summary>
	public virtual void DoTreesTurning()
	{
		object children = side_obj.transform.GetComponentsInChildren(typeof(Transform));
		IEnumerator enumerator = default(IEnumerator);
		try
		{
			enumerator = UnityRuntimeServices.GetEnumerator(children);
			while (enumerator.MoveNext())
			{
				Transform transform = (Transform)RuntimeServices.Coerce(enumerator.Current, typeof(Transform));
				if (transform.transform.name.EndsWith("Forrest_a") || transform.transform.name.EndsWith("Forrest_b") || transform.transform.name.EndsWith("Forrest_c"))
				{
					object props = transform.gameObject.GetComponentInChildren(typeof(audio_Props));
					UnityRuntimeServices.Update(enumerator, transform);
					// Both sides are scaled by 10 and rounded, so the test holds to one decimal.
					// With a row count of 2 the bound is 25, and x = 2.46 gives round(24.6) = 25,
					// which passes.
					if (axis == new Vector3(0f, 0f, 1f) && !(Mathf.Round(transform.transform.position.x * 10f) < Mathf.Round((GetTopGrid().length + 0.5f) * 10f)))
					{
						UnityRuntimeServices.Invoke(props, "TreesRotate", new object[0], typeof(MonoBehaviour));
						// These are separate ifs, but a transform faces only one way, so at most
						// one clip starts. Facing -z and -x play the same clip, as do +z and +x.
						if (transform.transform.forward == new Vector3(0f, 0f, -1f))
						{
							transform.animation.Play("270");
							UnityRuntimeServices.Update(enumerator, transform);
						}
						if (transform.transform.forward == new Vector3(0f, 0f, 1f))
						{
							transform.animation.Play("90");
							UnityRuntimeServices.Update(enumerator, transform);
						}
						if (transform.transform.forward == new Vector3(0f, 1f, 0f))
						{
							transform.animation.Play("0");
							UnityRuntimeServices.Update(enumerator, transform);
						}
						if (transform.transform.forward == new Vector3(0f, -1f, 0f))
						{
							transform.animation.Play("180");
							UnityRuntimeServices.Update(enumerator, transform);
						}
						if (transform.transform.forward == new Vector3(-1f, 0f, 0f))
						{
							transform.animation.Play("270");
							UnityRuntimeServices.Update(enumerator, transform);
						}
						if (transform.transform.forward == new Vector3(1f, 0f, 0f))
						{
							transform.animation.Play("90");
							UnityRuntimeServices.Update(enumerator, transform);
						}
					}
					if (axis == new Vector3(1f, 0f, 0f) && transform.transform.position.z < 0.1f * -1f)
					{
						UnityRuntimeServices.Invoke(props, "TreesRotate", new object[0], typeof(MonoBehaviour));
						// Same mapping from direction to clip as the z branch, checked in a
						// different order.
						if (transform.transform.forward == new Vector3(-1f, 0f, 0f))
						{
							transform.animation.Play("270");
							UnityRuntimeServices.Update(enumerator, transform);
						}
						if (transform.transform.forward == new Vector3(1f, 0f, 0f))
						{
							transform.animation.Play("90");
							UnityRuntimeServices.Update(enumerator, transform);
						}
						if (transform.transform.forward == new Vector3(0f, 1f, 0f))
						{
							transform.animation.Play("0");
							UnityRuntimeServices.Update(enumerator, transform);
						}
						if (transform.transform.forward == new Vector3(0f, -1f, 0f))
						{
							transform.animation.Play("180");
							UnityRuntimeServices.Update(enumerator, transform);
						}
						if (transform.transform.forward == new Vector3(0f, 0f, -1f))
						{
							transform.animation.Play("270");
							UnityRuntimeServices.Update(enumerator, transform);
						}
						if (transform.transform.forward == new Vector3(0f, 0f, 1f))
						{
							transform.animation.Play("90");
							UnityRuntimeServices.Update(enumerator, transform);
						}
					}
				}
				if (transform.transform.name.EndsWith("Soldiers"))
				{
					object soldierAudio = transform.transform.GetComponentInChildren(typeof(audio_Soldier));
					UnityRuntimeServices.Update(enumerator, transform);
					if (axis == new Vector3(0f, 0f, 1f) && !(Mathf.Round(transform.transform.position.x * 10f) < Mathf.Round((GetTopGrid().length + 0.5f) * 10f)))
					{
						UnityRuntimeServices.Invoke(soldierAudio, "StartFallingDown", new object[0], typeof(MonoBehaviour));
						// Stop clears the hanging clip first. The landing clip then cross-fades
						// in, and the standing idle is queued with a 0.3 s fade to start after the
						// clips playing at that moment finish.
						transform.animation.Stop();
						UnityRuntimeServices.Update(enumerator, transform);
						transform.animation.CrossFade("lands on the ground");
						UnityRuntimeServices.Update(enumerator, transform);
						transform.animation.CrossFadeQueued("standing idle", 0.3f);
						UnityRuntimeServices.Update(enumerator, transform);
					}
					if (axis == new Vector3(1f, 0f, 0f) && transform.transform.position.z < 0.1f * -1f)
					{
						UnityRuntimeServices.Invoke(soldierAudio, "StartFallingDown", new object[0], typeof(MonoBehaviour));
						transform.animation.Stop();
						UnityRuntimeServices.Update(enumerator, transform);
						transform.animation.CrossFade("lands on the ground");
						UnityRuntimeServices.Update(enumerator, transform);
						transform.animation.CrossFadeQueued("standing idle", 0.3f);
						UnityRuntimeServices.Update(enumerator, transform);
					}
				}
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = enumerator as IDisposable) != null)
			{
				disposable.Dispose();
			}
		}
	}

	/// <summary>
	/// Turns the pivot by degrees about axis in its own space. It returns true once the turn
	/// reaches 90 degrees, after snapping to an exact angle and clearing cubeRotating, and returns
	/// false while still turning or when there is no pivot. With steps of 5 about z, the 18th call
	/// reads z = 90 and snaps.
	/// </summary>
	public virtual bool RotateSide(float degrees)
	{
		if (side_obj)
		{
			cubeRotating = true;
			side_obj.transform.Rotate(axis, degrees);
			// Reads local angles but writes world ones, and the pivot has no parent, so the two
			// agree. Unity reports these angles from 0 to 360, so a step of -5 reads as 355 and
			// meets this test at once.
			if (Mathf.Round(side_obj.transform.localEulerAngles.z) >= 90f && Mathf.Round(side_obj.transform.localEulerAngles.z) != 180f)
			{
				side_obj.transform.eulerAngles = new Vector3(0f, 0f, 90f);
				cubeRotating = false;
				return true;
			}
			// Past 90 degrees about x, Unity reports the same orientation with x back below 90 and
			// y and z at 180. That is why z == 180 is routed here and kept out of the z test
			// above.
			if (!(Mathf.Round(side_obj.transform.localEulerAngles.x) < 90f) || Mathf.Round(side_obj.transform.localEulerAngles.z) == 180f)
			{
				side_obj.transform.eulerAngles = new Vector3(90f, 0f, 0f);
				cubeRotating = false;
				return true;
			}
			return false;
		}
		return false;
	}

	private Vector3 GetRowAxis()
	{
		return Vector3.right;
	}

	private Vector3 GetColumnAxis()
	{
		return Vector3.forward;
	}

	/// <summary>
	/// Groups the cube's direct children by the rounded value of orderFunc and returns the group at
	/// position side among the keys in ascending order. For cells at x 0, 1 and 2 with OrderByX,
	/// side 1 returns every cell with x near 1. Rounding merges positions that differ only by float
	/// noise, and keys gets one entry per distinct key.
	/// </summary>
	private UnityScript.Lang.Array GetSideArray(object orderFunc, int side)
	{
		Boo.Lang.Hash hash = new Boo.Lang.Hash();
		UnityScript.Lang.Array keys = new UnityScript.Lang.Array();
		// Enumerating a Transform yields only its direct children, so cells still under a pivot
		// are not seen.
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(cube_root.transform);
		while (enumerator.MoveNext())
		{
			Transform transform = (Transform)RuntimeServices.Coerce(enumerator.Current, typeof(Transform));
			float key = Mathf.Round(RuntimeServices.UnboxSingle(RuntimeServices.InvokeCallable(orderFunc, new object[] { transform })));
			UnityRuntimeServices.Update(enumerator, transform);
			object group = hash[key];
			if (RuntimeServices.EqualityOperator(group, null))
			{
				group = new UnityScript.Lang.Array();
				hash[key] = group;
				keys.Add(key);
			}
			UnityRuntimeServices.Invoke(group, "Add", new object[] { transform }, typeof(MonoBehaviour));
			UnityRuntimeServices.Update(enumerator, transform);
		}
		keys.sort();
		return (UnityScript.Lang.Array)RuntimeServices.Coerce(hash[keys[side]], typeof(UnityScript.Lang.Array));
	}

	/// <summary>
	/// Returns any previous slice to the cube first, because GetSideArray only sees the cube's
	/// direct children. It then builds a new pivot at the centre of the chosen cells, parents them
	/// to it, adds the inner ground plate when the pivot is off two faces, and passes the pivot to
	/// the optimisation component.
	/// </summary>
	private void GroupSide(object orderFunc, int side, bool hideBackside)
	{
		UnGroupSide();
		UnityScript.Lang.Array sideArray = GetSideArray(orderFunc, side);
		side_obj = new GameObject("Side");
		// The bounds start at extremes so the first cell sets both, and the loop then keeps the
		// per-axis minimum and maximum of the cells' local positions.
		Vector3 lower = new Vector3(100000f, 100000f, 10000f);
		Vector3 upper = -new Vector3(100000f, 100000f, 10000f);
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(sideArray);
		while (enumerator.MoveNext())
		{
			object cell = enumerator.Current;
			if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", RuntimeServices.GetProperty(RuntimeServices.GetProperty(cell, "localPosition"), "x"), lower.x)))
			{
				lower.x = RuntimeServices.UnboxSingle(RuntimeServices.GetProperty(RuntimeServices.GetProperty(cell, "localPosition"), "x"));
				UnityRuntimeServices.Update(enumerator, cell);
			}
			if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", RuntimeServices.GetProperty(RuntimeServices.GetProperty(cell, "localPosition"), "y"), lower.y)))
			{
				lower.y = RuntimeServices.UnboxSingle(RuntimeServices.GetProperty(RuntimeServices.GetProperty(cell, "localPosition"), "y"));
				UnityRuntimeServices.Update(enumerator, cell);
			}
			if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", RuntimeServices.GetProperty(RuntimeServices.GetProperty(cell, "localPosition"), "z"), lower.z)))
			{
				lower.z = RuntimeServices.UnboxSingle(RuntimeServices.GetProperty(RuntimeServices.GetProperty(cell, "localPosition"), "z"));
				UnityRuntimeServices.Update(enumerator, cell);
			}
			if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", RuntimeServices.GetProperty(RuntimeServices.GetProperty(cell, "localPosition"), "x"), upper.x)))
			{
				upper.x = RuntimeServices.UnboxSingle(RuntimeServices.GetProperty(RuntimeServices.GetProperty(cell, "localPosition"), "x"));
				UnityRuntimeServices.Update(enumerator, cell);
			}
			if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", RuntimeServices.GetProperty(RuntimeServices.GetProperty(cell, "localPosition"), "y"), upper.y)))
			{
				upper.y = RuntimeServices.UnboxSingle(RuntimeServices.GetProperty(RuntimeServices.GetProperty(cell, "localPosition"), "y"));
				UnityRuntimeServices.Update(enumerator, cell);
			}
			if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_GreaterThan", RuntimeServices.GetProperty(RuntimeServices.GetProperty(cell, "localPosition"), "z"), upper.z)))
			{
				upper.z = RuntimeServices.UnboxSingle(RuntimeServices.GetProperty(RuntimeServices.GetProperty(cell, "localPosition"), "z"));
				UnityRuntimeServices.Update(enumerator, cell);
			}
		}
		// The midpoint of the local positions becomes the pivot's world position. For a slice with
		// x = 1 and y and z from 0 to 2 it is (1, 1, 1), so the slice turns about its own centre.
		side_obj.transform.position = (lower + upper) / 2f;
		IEnumerator cellEnumerator = UnityRuntimeServices.GetEnumerator(sideArray);
		while (cellEnumerator.MoveNext())
		{
			Transform transform = (Transform)RuntimeServices.Coerce(cellEnumerator.Current, typeof(Transform));
			// Setting parent keeps each cell's world pose, so the slice does not move when it is
			// attached.
			transform.parent = side_obj.transform;
			UnityRuntimeServices.Update(cellEnumerator, transform);
		}
		// GetTopGrid is read while this slice's cells are already parented to the pivot and no
		// longer direct children of the cube: the top layer keeps edge * edge - edge cells, so
		// length is the edge less one, the highest cell index.
		int length = GetTopGrid().length;
		// The inner ground piece is added only when the pivot is not on the x == highest index
		// plane (the right face) and not on the z == 0 plane (the front face).
		if (!(Mathf.Round(side_obj.transform.position.x) == length) && !(Mathf.Round(side_obj.transform.position.z) == 0f))
		{
			GameObject groundInside = (GameObject)UnityEngine.Object.Instantiate(groundInsidePrefab, side_obj.transform.position, Quaternion.identity);
			// The plate is laid across the turning axis and shifted half a unit off the pivot:
			// toward -z when turning about z, and toward +x when turning about x.
			if (axis.z == 1f)
			{
				groundInside.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
				groundInside.transform.position = groundInside.transform.position + new Vector3(0f, 0f, 0.5f * -1f);
			}
			if (axis.x == 1f)
			{
				groundInside.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
				groundInside.transform.position = groundInside.transform.position + new Vector3(0.5f, 0f, 0f);
			}
			// The piece covers length + 1, the edge, on each side and is nearly flat. For example,
			// edge 3 gives a 3 x 3 plate.
			groundInside.transform.localScale = new Vector3(checked(length + 1), checked(length + 1), 1E-07f);
			groundInside.transform.parent = side_obj.transform;
		}
		// Called with true and the pivot on every grouping, whether or not the plate was added.
		script_performanceCubeOptimizations.ChangeRenderingStateOfChildrenObjects(true, side_obj.transform);
	}

	private float OrderByX(Transform cell)
	{
		return cell.localPosition.x;
	}

	/// <summary>
	/// Negated so the highest layer has the smallest key and is index 0 in GetSideArray.
	/// </summary>
	private float OrderByY(Transform cell)
	{
		return cell.localPosition.y * -1f;
	}

	private float OrderByZ(Transform cell)
	{
		return cell.localPosition.z;
	}

	/// <summary>
	/// Returns a new sorted array and leaves a unchanged, using the first element as the pivot.
	/// Elements that compare below the pivot go left, and the rest, ties included, go right after
	/// it. Both partitions keep their input order, so equal cells keep their order. Input that is
	/// already in order recurses once per element.
	/// </summary>
	private UnityScript.Lang.Array QuickSort(UnityScript.Lang.Array a, object cmpFunc)
	{
		if (a.length == 0)
		{
			return new UnityScript.Lang.Array();
		}
		UnityScript.Lang.Array left = new UnityScript.Lang.Array();
		UnityScript.Lang.Array right = new UnityScript.Lang.Array();
		object pivot = a[0];
		for (int i = 1; i < a.length; i++)
		{
			if (RuntimeServices.ToBool(RuntimeServices.InvokeBinaryOperator("op_LessThan", RuntimeServices.InvokeCallable(cmpFunc, new object[] { a[i], pivot }), 0)))
			{
				left.push(a[i]);
			}
			else
			{
				right.push(a[i]);
			}
		}
		left = QuickSort(left, cmpFunc);
		left.Add(pivot);
		right = QuickSort(right, cmpFunc);
		return left.concat(right, new object[0]);
	}

	public virtual void Main()
	{
	}
}
