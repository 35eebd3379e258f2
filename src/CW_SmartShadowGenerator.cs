/*
 * Draws shadow blobs as quads in a pooled, curved mesh. Start sets up the pool, tints the material
 * white at 0.8 alpha and fetches one node. Callers fetch nodes, move them with SetPosScale, and
 * then call ApplyMesh once to upload all changes. RecycleNode hides a node's quad and releases it.
 */
using UnityEngine;
using System.Collections.Generic;

public class CW_SmartShadowGenerator : MonoBehaviour {
	public static CW_SmartShadowGenerator instance;
	const int SHADOW_TEX_INDEX = 0;
	public CW_MeshFactory meshFactory;
	public CW_MeshPool meshPool;
	public CW_PackTextures packTextures;
	public class NodeObj{
		public int quadIndex;
		public Vector3 pos;
	}
	public List<NodeObj> nodeList;

	void Initialize(){
		nodeList = new List<NodeObj>();
		// Pool Setup builds the mesh only on its first call.
		meshPool.Setup();
		
		Color c = Color.white;
		c.a = 0.8f;
		meshFactory.SetMatColor(c);
		
		FetchNode();
		meshFactory.ApplyMesh();
	}
	
	public NodeObj FetchNode(){
		NodeObj node = new NodeObj();
		node.pos = Vector3.zero;
		node.quadIndex = meshPool.FetchFreeQuadIndex();
		// A new node starts as a unit square at the virtual origin; ratio 1 keeps it square.
		meshFactory.SetInternalVertCurve(node.pos,1,1);
        meshFactory.SetInternalUV(SHADOW_TEX_INDEX);
        meshFactory.ApplyVert(node.quadIndex);
		meshFactory.ApplyUV(node.quadIndex);
		nodeList.Add(node);
		return node;
	}
	
	public void SetPosScale(NodeObj node, Vector3 virpos, float scale = 1){
		node.pos = virpos;
		meshFactory.SetInternalVertCurve(node.pos, 1, scale);
		// Only stages the vertices; nothing shows until ApplyMesh is called.
		meshFactory.ApplyVert(node.quadIndex);
	}
	
	public void ApplyMesh(){
		meshFactory.ApplyMesh();
	}
	
	public void RecycleNode(NodeObj node){
		meshPool.RecycleQuadIndex(node.quadIndex);
		nodeList.Remove(node);
	}
	
	void Awake(){
		instance = this;
	}
	void Start () {
		Initialize();
	}
}
