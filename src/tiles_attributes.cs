/*
 * Holds six tile choices for one grid cell, which tiles_cubeDefinitions.InstantiateAllTiles reads
 * as tile1 to tile6, one for each outer face the cell touches.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
[Serializable]
public class Tile
{
	public	tileTypes	tileType;
	public	int	prefabNumber;
	public Tile() //Constructor
	{
	}
}
[Serializable]
public class tiles_attributes : MonoBehaviour
{
	public	Tile	tile1;
	public	Tile	tile2;
	public	Tile	tile3;
	public	Tile	tile4;
	public	Tile	tile5;
	public	Tile	tile6;
	public tiles_attributes() //Constructor
	{
	}
	public virtual void Update()
	{
	}
	public virtual void Main()
	{
	}
}
