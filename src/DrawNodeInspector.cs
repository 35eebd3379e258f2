/*
 * Describes one sprite node placed in the editor, and keeps its GameObject renamed to show index,
 * depth and name, even in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DrawNodeInspector : MonoBehaviour {

	public int index;
	
	public int hAnchor;
	public int vAnchor;
	public int depth;
	public Vector3 pos = Vector3.zero;
	public float scale = 1;
	
	public bool visibleAtStart = true;
	public string name = string.Empty;
	
	void Update () 
	{
		gameObject.name = string.Format("[{0}]:{1} {2}", index, depth, name);
	}
}
