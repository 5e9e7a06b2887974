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

	// One mesh holding each instance's sub-mesh: its vertices (normals and uvs when every mesh has
	// them) moved by the instance's matrix, its triangles offset to the merged vertices.
	// generateStrips is a drawing hint only; the result is a plain triangle list either way.
	public static Mesh Combine(MeshInstance[] combines, bool generateStrips)
	{
		var vertices = new List<Vector3>();
		var normals = new List<Vector3>();
		var uv = new List<Vector2>();
		var triangles = new List<int>();
		bool withNormals = true, withUv = true;
		foreach (MeshInstance c in combines)
		{
			if (c.mesh == null) continue;
			Vector3[] v = c.mesh.vertices ?? new Vector3[0], n = c.mesh.normals;
			Vector2[] t = c.mesh.uv;
			withNormals &= n != null && n.Length == v.Length;
			withUv &= t != null && t.Length == v.Length;
			int offset = vertices.Count;
			foreach (Vector3 p in v) vertices.Add(c.transform.MultiplyPoint(p));
			if (withNormals) foreach (Vector3 d in n) normals.Add(c.transform.MultiplyVector(d));
			if (withUv) uv.AddRange(t);
			if (c.subMeshIndex >= 0 && c.subMeshIndex < c.mesh.subMeshCount)
				foreach (int i in c.mesh.GetTriangles(c.subMeshIndex)) triangles.Add(i + offset);
		}
		Mesh mesh = new Mesh();
		mesh.vertices = vertices.ToArray();
		if (withNormals) mesh.normals = normals.ToArray();
		if (withUv) mesh.uv = uv.ToArray();
		mesh.triangles = triangles.ToArray();
		return mesh;
	}
}
