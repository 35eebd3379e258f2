// Stand-in for the VacuumShaders wireframe helper (outside code): a small real replacement that returns a
// wireframe-ready copy of a mesh, each triangle with vertices of its own and barycentric vertex colours
// (red, green, blue), so that a wireframe shader can draw the edges.
using UnityEngine;

namespace VacuumShaders.TheAmazingWireframeShader
{
	public enum WIRE_INSIDE { None, UV2, UV3, UV4 }

	public static class WireframeManager
	{
		public static Mesh GetWire(Mesh sourceMesh, WIRE_INSIDE wireInside)
		{
			int[] tris = sourceMesh.triangles;
			Vector3[] vertices = new Vector3[tris.Length];
			Vector2[] uv = new Vector2[tris.Length];
			Color[] colors = new Color[tris.Length];
			int[] triangles = new int[tris.Length];
			Color[] corners = { Color.red, Color.green, Color.blue };
			for (int i = 0; i < tris.Length; i++)
			{
				vertices[i] = sourceMesh.vertices[tris[i]];
				if (sourceMesh.uv.Length > tris[i]) uv[i] = sourceMesh.uv[tris[i]];
				colors[i] = corners[i % 3];
				triangles[i] = i;
			}
			Mesh wire = new Mesh { name = sourceMesh.name + " (Wire)" };
			wire.vertices = vertices;
			wire.uv = uv;
			wire.colors = colors;
			wire.triangles = triangles;
			wire.RecalculateNormals();
			wire.RecalculateBounds();
			return wire;
		}
	}
}
