/*
 * On Awake, swaps this object's mesh for the one WireframeManager.GetWire returns for it, passing
 * useBuffer as the option.
 */
using UnityEngine;

using VacuumShaders.TheAmazingWireframeShader;

[AddComponentMenu("VacuumShaders/The Amazing Wireframe Generator")]
public class TheAmazingWireframeGenerator : MonoBehaviour 
{	
	public WIRE_INSIDE useBuffer;
	
	void Awake()
	{
		Generate(useBuffer);
	}	
	
	public void Generate(WIRE_INSIDE _wireInside)
	{
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		// A MeshFilter takes priority, a skinned mesh is used only when there is no MeshFilter,
		// and with neither nothing changes.
		if(meshFilter != null)
		{
			meshFilter.mesh = WireframeManager.GetWire(meshFilter.sharedMesh, _wireInside);
			return;
		}
		
		SkinnedMeshRenderer meshRenderer = GetComponent<SkinnedMeshRenderer>();
		if(meshRenderer != null)
		{
			meshRenderer.sharedMesh = WireframeManager.GetWire(meshRenderer.sharedMesh, _wireInside);
			return;
		}			
	}
}
