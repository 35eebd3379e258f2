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
		meshPool.Setup();
		
		Color c = Color.white;
		c.a = 0.8f;
		meshFactory.SetMatColor(c);
		
		FetchNode();
		meshFactory.ApplyMesh();
	}
	
	public NodeObj FetchNode(){
		NodeObj tmp = new NodeObj();
		tmp.pos = Vector3.zero;
		tmp.quadIndex = meshPool.FetchFreeQuadIndex();
		meshFactory.SetInternalVertCurve(tmp.pos,1,1);
        meshFactory.SetInternalUV(SHADOW_TEX_INDEX);
        meshFactory.ApplyVert(tmp.quadIndex);
		meshFactory.ApplyUV(tmp.quadIndex);
		nodeList.Add(tmp);
		return tmp;
	}
	
	public void SetPosScale(NodeObj tmp, Vector3 virpos, float scale = 1){
		tmp.pos = virpos;
		meshFactory.SetInternalVertCurve(tmp.pos, 1, scale);
		meshFactory.ApplyVert(tmp.quadIndex);
	}
	
	public void ApplyMesh(){
		meshFactory.ApplyMesh();
	}
	
	public void RecycleNode(NodeObj tmp){
		meshPool.RecycleQuadIndex(tmp.quadIndex);
		nodeList.Remove(tmp);
	}
	
	void Awake(){
		instance = this;
	}
	void Start () {
		Initialize();
	}
}
