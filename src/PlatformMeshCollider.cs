/*
 * Builds a mesh collider shaped as a ribbon one unit wide in local x that follows a polyline in
 * the y-z plane. CreateMeshColliderFrom2DPos reads each node's x as z and its y as y. GetStripVert
 * turns every node into a pair of vertices at x = -0.5 and x = 0.5, and GetStripTris joins
 * consecutive pairs with two triangles per segment. Vertices 2k and 2k+1 always belong to node k,
 * which is the layout the triangle indices rely on.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlatformMeshCollider : MonoBehaviour {

	public PlatformMeshCollider() 
	{
	}

    /// <summary>
    /// Returns the two ends of one segment, start pair first and the left vertex before the right
    /// in each pair.
    /// </summary>
    public Vector3[] GetQuadVert(float z0,float y0,float z1,float y1)
    {
        return new Vector3[]
        {
            new Vector3(-0.5f, y0, z0),
            new Vector3( 0.5f, y0, z0),

            new Vector3(-0.5f, y1, z1),
            new Vector3( 0.5f, y1, z1)

        };
    }

    public Vector3[] GetStripVert(List<Vector2> nodePosList)
    {
        // Two vertices per node once there are at least two nodes: 3 nodes give 4 + 2 = 6.
        Vector3[] Vertices = new Vector3[4 + (nodePosList.Count > 2 ?  (nodePosList.Count - 2) * 2 : 0)];
        for (int i = 1; i < nodePosList.Count; i++)
        {
            // The first segment supplies both of its pairs; every later segment adds only its end
            // pair, because its start pair is already in place.
            if (i == 1)
            {
                Vector3[] quadVert = GetQuadVert(nodePosList[i - 1].x, nodePosList[i - 1].y, nodePosList[i].x, nodePosList[i].y);
                for (int v = 0; v < 4; v++)
                {
                    Vertices[v] = quadVert[v];
                }

            }
            else
            {
                Vector3[] quadVert = GetQuadVert(nodePosList[i - 1].x, nodePosList[i - 1].y, nodePosList[i].x, nodePosList[i].y);
                Vertices[i * 2] = quadVert[2];
                Vertices[i * 2 + 1] = quadVert[3];
            }
        }
        return Vertices;
    }

    public int[] GetStripTris(List<Vector2> nodePosList)
    {
        // Six indices per segment; an empty list gives a negative length and throws.
        int[] Triangles = new int[(nodePosList.Count-1)*2 * 3];
        int tri_index = 0;
        for (int i = 0; i < nodePosList.Count - 1; i++)
        {
            tri_index = i*6;
            // Segment i joins node i (2i, 2i+1) to node i+1 (2i+2, 2i+3); for i = 1 that gives
            // triangles 2,5,3 and 2,4,5.
            Triangles[tri_index+0] = i * 2;
            Triangles[tri_index+1] = i * 2 + 3;
            Triangles[tri_index+2] = i * 2 + 1;
            
            Triangles[tri_index+3] = i * 2;
            Triangles[tri_index+4] = i * 2 + 2;
            Triangles[tri_index+5] = i * 2 + 3;
        }
        return Triangles;
    }

    public void CreateMeshColliderFrom2DPos(List<Vector2> nodeList)
    {
        // Needs a MeshCollider on the same GameObject.
        MeshCollider meshCollider = GetComponent<MeshCollider>();
        Mesh mesh = new Mesh();
        mesh.vertices = GetStripVert(nodeList);
        mesh.triangles = GetStripTris(nodeList);
        mesh.RecalculateBounds();
        mesh.Optimize();
        meshCollider.sharedMesh = null;
        meshCollider.sharedMesh = mesh;
    }

}
