// Stand-in for Unity's standard-asset script MeshCombineUtility: merges sub-meshes into one mesh.
using System.Collections.Generic;
using UnityEngine;

public class MeshCombineUtility
{
	public struct MeshInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	// One mesh holding each instance's sub-mesh: its vertices moved by the instance's matrix, its
	// triangles offset to the merged vertices. generateStrips is a drawing hint only; the result is
	// a plain triangle list either way.
	public static Mesh Combine(MeshInstance[] combines, bool generateStrips)
	{
		var vertices = new List<Vector3>();
		var triangles = new List<int>();
		foreach (MeshInstance c in combines)
		{
			if (c.mesh == null) continue;
			int offset = vertices.Count;
			foreach (Vector3 p in c.mesh.vertices) vertices.Add(c.transform.MultiplyPoint(p));
			if (c.subMeshIndex >= 0 && c.subMeshIndex < c.mesh.subMeshCount)
				foreach (int i in c.mesh.GetTriangles(c.subMeshIndex)) triangles.Add(i + offset);
		}
		Mesh mesh = new Mesh();
		mesh.vertices = vertices.ToArray();
		mesh.triangles = triangles.ToArray();
		return mesh;
	}
}
