/*
 * Builds tile objects on the outer faces of a cube-shaped grid of cells and then asks
 * performance_Combine to merge them. GenerateTiles fetches the grid from the main camera's
 * transformations_rotate component, which sets the size that every face test uses, and then runs
 * InstantiateAllTiles. That method reads each cell's tiles_attributes. For every boundary face the
 * cell lies on, it calls InstantiateObject to clone the chosen prefab half a cell out from the
 * cell and parent it to the cell.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
[Serializable]
public class tiles_cubeDefinitions : MonoBehaviour
{
	public	GameObject[]	passable;
	public	GameObject[]	impassable;
	public	GameObject[]	enemy;
	public	GameObject[]	karma;
	/// <summary>
	/// Filled by GenerateTiles; its length minus one is the highest cell coordinate on each axis,
	/// so it must be set before InstantiateAllTiles runs.
	/// </summary>
	private	UnityScript.Lang.Array	topGrid;
	private	int	gridSize;
	/// <summary>
	/// Distance from a cell's centre to the tile on its face; since cells sit on rounded whole
	/// coordinates one unit apart, 0.5 is halfway to the next cell.
	/// </summary>
	public	float	tileOffset;
	public tiles_cubeDefinitions() //Constructor
	{
		topGrid = null;
		tileOffset = 0.5f;
	}
	public virtual void GenerateTiles()
	{
		System.Object definition = (Camera.main).GetComponent(typeof(transformations_rotate));
		topGrid = (UnityScript.Lang.Array)RuntimeServices.Coerce(UnityRuntimeServices.Invoke(definition,"GetTopGrid",new System.Object[0],typeof(MonoBehaviour)),typeof(UnityScript.Lang.Array));
		gridSize = checked(topGrid.length - 1);
		// Tiles are made before combining so that the new meshes are part of the merge.
		InstantiateAllTiles();
		performance_Combine _combine = ((performance_Combine)(gameObject.GetComponent(typeof(performance_Combine))));
		// When this object has no performance_Combine, the tiles stay as separate objects.
		if (_combine != null)
			UnityRuntimeServices.Invoke(_combine,"DoCombine",new System.Object[0],typeof(MonoBehaviour));
	}
	public virtual void SetLightColorOnAllGrass(GameObject obj, Vector4 texColor)
	{
	}
	public virtual void InstantiateGround(GameObject groundInside, Vector3 tilePosition, Vector3 tileRotation, Transform cellObject)
	{
		//instanciate a new object
		GameObject thisTile = null;
		Vector3 newTilePosition = cellObject.position + tilePosition;	
		// Follows the same placement steps as InstantiateObject, but with a fixed prefab and name.
		thisTile = (GameObject)UnityEngine.Object.Instantiate(groundInside,newTilePosition,Quaternion.identity);
		thisTile.name = "tile_groundInside";
		//move to layer for no collision
		thisTile.layer = 2;
		thisTile.transform.eulerAngles = tileRotation;
		//set new elements as child from grid object	
		thisTile.transform.parent = cellObject;
	}
	public virtual void InstantiateObject(int tileType, int prefabNumber, Vector3 tilePosition, Vector3 tileRotation, Transform cellObject)
	{
		//instanciate a new object
		GameObject thisTile = null;
		Vector3 newTilePosition = cellObject.position + tilePosition;
		// tileType picks the prefab array and prefabNumber the entry in it; only values 0 to 3 are
		// handled.
		switch (tileType)
		{
		case 0:
			thisTile = (GameObject)UnityEngine.Object.Instantiate(passable[RuntimeServices.NormalizeArrayIndex(passable, prefabNumber)],newTilePosition,Quaternion.identity);
			thisTile.name = "tile_Passable";
			break;
		case 1:
			thisTile = (GameObject)UnityEngine.Object.Instantiate(impassable[RuntimeServices.NormalizeArrayIndex(impassable, prefabNumber)],newTilePosition,Quaternion.identity);
			// Impassable tiles keep their prefab's name, so name-suffix checks elsewhere see that
			// name rather than a fixed tile name.
			thisTile.name = impassable[RuntimeServices.NormalizeArrayIndex(impassable, prefabNumber)].name;
			break;
		case 2:
			thisTile = (GameObject)UnityEngine.Object.Instantiate(enemy[RuntimeServices.NormalizeArrayIndex(enemy, prefabNumber)],newTilePosition,Quaternion.identity);
			thisTile.name = "tile_Soldiers";
			// Enemy and karma tiles also get passable prefab 0 at the same spot, made by a
			// recursive call that finishes before this tile's own layer, rotation and parent are
			// set.
			InstantiateObject(0, 0, tilePosition, tileRotation, cellObject);
			break;
		case 3:
			thisTile = (GameObject)UnityEngine.Object.Instantiate(karma[RuntimeServices.NormalizeArrayIndex(karma, prefabNumber)],newTilePosition,Quaternion.identity);
			thisTile.name = "tile_Karmakube";
			System.Object movement = thisTile.GetComponent(typeof(tiles_karmakubes_movement));			
			UnityRuntimeServices.Invoke(movement,"Init",new System.Object[]{new Vector3(2.5f, 4, 2.5f), new Vector3(3, 4, 1)},typeof(MonoBehaviour));
			InstantiateObject(0, 0, tilePosition, tileRotation, cellObject);
			break;
		}
		//move to layer for no collision
		thisTile.layer = 2;
		// Rotation is set while the tile has no parent; assigning the parent next keeps its world
		// position and rotation.
		thisTile.transform.eulerAngles = tileRotation;
		//set new elements as child from grid object	
		thisTile.transform.parent = cellObject;
	}
	public virtual void InstantiateAllTiles()
	{
		System.Collections.IEnumerator tempEnumerator9 = UnityRuntimeServices.GetEnumerator(gameObject.transform.GetComponentsInChildren(typeof(Transform)));
		Transform child;
		System.Object myTiles;
		while (tempEnumerator9.MoveNext())
		{
			child = (Transform)RuntimeServices.Coerce(tempEnumerator9.Current,typeof(Transform));
			// Only objects whose parent is named like this object are treated as cells.
			if ((bool)child.parent && child.parent.name == transform.name)
			{
				myTiles = child.gameObject.GetComponent(typeof(tiles_attributes));
				UnityRuntimeServices.Update(tempEnumerator9, child);
				// Each test compares a rounded coordinate with 0 or topGrid.length - 1; with a
				// length of 4, a cell at (3, 3, 0) gets tile1 on top, tile2 on the z = 0 face and
				// tile3 on the x = 3 face, while an inner cell gets none.
				if (Mathf.Round(child.position.y) == checked(topGrid.length - 1))
				{
					InstantiateObject(RuntimeServices.UnboxInt32(RuntimeServices.GetProperty(RuntimeServices.GetProperty(myTiles,"tile1"),"tileType")), RuntimeServices.UnboxInt32(RuntimeServices.GetProperty(RuntimeServices.GetProperty(myTiles,"tile1"),"prefabNumber")), new Vector3(0, tileOffset, 0), new Vector3(0, 0, 0), child);
					UnityRuntimeServices.Update(tempEnumerator9, child);
				}
				if (Mathf.Round(child.position.z) == 0)
				{
					// Each face tile is shifted by tileOffset along that face's axis and given the
					// Euler angles listed for it, here (270, 0, 0) for the z = 0 face.
					InstantiateObject(RuntimeServices.UnboxInt32(RuntimeServices.GetProperty(RuntimeServices.GetProperty(myTiles,"tile2"),"tileType")), RuntimeServices.UnboxInt32(RuntimeServices.GetProperty(RuntimeServices.GetProperty(myTiles,"tile2"),"prefabNumber")), new Vector3(0, 0, tileOffset*-1), new Vector3(270, 0, 0), child);
					UnityRuntimeServices.Update(tempEnumerator9, child);
				}
				if (Mathf.Round(child.position.x) == checked(topGrid.length - 1))
				{
					InstantiateObject(RuntimeServices.UnboxInt32(RuntimeServices.GetProperty(RuntimeServices.GetProperty(myTiles,"tile3"),"tileType")), RuntimeServices.UnboxInt32(RuntimeServices.GetProperty(RuntimeServices.GetProperty(myTiles,"tile3"),"prefabNumber")), new Vector3(tileOffset, 0, 0), new Vector3(0, 0, 270), child);
					UnityRuntimeServices.Update(tempEnumerator9, child);
				}
				if (Mathf.Round(child.position.x) == 0)
				{
					InstantiateObject(RuntimeServices.UnboxInt32(RuntimeServices.GetProperty(RuntimeServices.GetProperty(myTiles,"tile4"),"tileType")), RuntimeServices.UnboxInt32(RuntimeServices.GetProperty(RuntimeServices.GetProperty(myTiles,"tile4"),"prefabNumber")), new Vector3(tileOffset*-1, 0, 0), new Vector3(0, 0, 90), child);
					UnityRuntimeServices.Update(tempEnumerator9, child);
				}
				if (Mathf.Round(child.position.z) == checked(topGrid.length - 1))
				{
					InstantiateObject(RuntimeServices.UnboxInt32(RuntimeServices.GetProperty(RuntimeServices.GetProperty(myTiles,"tile5"),"tileType")), RuntimeServices.UnboxInt32(RuntimeServices.GetProperty(RuntimeServices.GetProperty(myTiles,"tile5"),"prefabNumber")), new Vector3(0, 0, tileOffset), new Vector3(90, 0, 0), child);
					UnityRuntimeServices.Update(tempEnumerator9, child);
				}
				if (Mathf.Round(child.position.y) == 0)
				{
					InstantiateObject(RuntimeServices.UnboxInt32(RuntimeServices.GetProperty(RuntimeServices.GetProperty(myTiles,"tile6"),"tileType")), RuntimeServices.UnboxInt32(RuntimeServices.GetProperty(RuntimeServices.GetProperty(myTiles,"tile6"),"prefabNumber")), new Vector3(0, tileOffset*-1, 0), new Vector3(0, 180, 180), child);
					UnityRuntimeServices.Update(tempEnumerator9, child);
				}			
			}		
		}
	}
	public virtual void Main()
	{
	}
}
