/*
 * Turns the active DrawNodeInspector children into controller nodes in ascending depth order, and
 * keeps them by inspector name for later lookup. AddNodes creates each node, applies its position,
 * anchors and scale, then deactivates this GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class DrawNodeInspectorParent : MonoBehaviour {

	public DrawMeshController dmc;
	
	private Dictionary<string, DrawMeshController.DrawNode> nodeDict = new Dictionary<string, DrawMeshController.DrawNode>();
	
	public Dictionary<string, DrawMeshController.DrawNode> GetNodeDict() { return nodeDict; }
	
	public void AddNodes()
	{
		this.nodeDict.Clear();
		
		List<DrawNodeInspector> inspectorList = new List<DrawNodeInspector>();
		
		DrawNodeInspector _inspector = null;
		for(int i = 0; i < transform.childCount; i++)
		{
			_inspector = transform.GetChild(i).GetComponent<DrawNodeInspector>();
			if(_inspector == null) continue;
			if(_inspector.gameObject.activeSelf == false) continue;
			// 비활성화 되 있는 node 는 제낀다 
			inspectorList.Add(_inspector);
		}
		
		// sorting at depth 
		inspectorList.Sort(CompareNodeDepth);
		
		// init all draw node
		for(int i = 0; i < inspectorList.Count; i++)
		{
			// Lower depth is created first, so it gets the lower node id and quad slot.
			_inspector = inspectorList[i];
			
			// init node
			DrawMeshController.DrawNode node = this.dmc.InitDrawNode(_inspector.index, _inspector.visibleAtStart);
			this.dmc.SetNodePos(node.id, _inspector.pos.x, _inspector.pos.y, _inspector.hAnchor, _inspector.vAnchor);
			this.dmc.SetNodeScale(node.id, _inspector.scale);
			
			// cache draw node 
			this.nodeDict[_inspector.name] = node;
		}
		
		
		// disable inspector
		gameObject.SetActive(false);
	}
	
	public static int CompareNodeDepth (DrawNodeInspector p1, DrawNodeInspector p2)
	{
		// Negative when p1 is shallower, so the sort is ascending by depth; List.Sort is not
		// stable, so equal depths have no fixed order.
		return p1.depth - p2.depth;
   	}
}
