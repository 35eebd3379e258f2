/*
 * Hands out quad slots of a single CW_MeshFactory mesh. Setup sizes the mesh to 100 quads and
 * lists every slot as free. FetchFreeQuadIndex takes the slot at the head of the free list, and
 * RecycleQuadIndex hides a slot and returns it to the list. Generators that share the pool each
 * call Setup, and isSetUp makes only the first call build anything.
 */
using UnityEngine;
using System.Collections.Generic;

public class CW_MeshPool : MonoBehaviour {
	
	private const int QUAD_COUNT = 100;
	private bool isSetUp;
	
	List<int> freeVertexList;
	List<int> usedVertexList;
	
	public CW_MeshFactory meshFactory;
	
	public void RecycleAllQuad(){
		usedVertexList.Clear();
		freeVertexList.Clear();
		for (int i = 0; i < QUAD_COUNT; i++) {
			meshFactory.SetInternalVertBlank();
			meshFactory.ApplyVert(i);
			freeVertexList.Add(i);
		}
		meshFactory.ApplyMesh();
	}
	
	public void RecycleQuadIndex(int qIndex){
		// Only slots that are currently in use are recycled, so recycling the same slot twice, or
		// -1, does nothing.
		if(usedVertexList.Remove(qIndex)){
			meshFactory.SetInternalVertBlank();
			meshFactory.ApplyVert(qIndex);
			meshFactory.ApplyMesh();
			// Recycled slots go to the back of the list, so untouched slots are handed out before
			// reused ones.
			freeVertexList.Add(qIndex);
		}
	}
	
	public int FetchFreeQuadIndex(){
		if (freeVertexList.Count == 0){
			// Returns -1 when the pool is empty; the factory's Apply methods skip negative
			// indices.
			return -1;	
		}
		int _index = freeVertexList[0];
		usedVertexList.Add(_index);
		freeVertexList.RemoveAt(0);
		return _index;
	}
	
	// ------------- Setup ---------------------- 
	public void Setup(){
		if (!isSetUp){
			isSetUp = true;
		}else{
			return;
		}
		freeVertexList = new List<int>();
		usedVertexList = new List<int>();
		meshFactory.SetupMesh(QUAD_COUNT);
		
		freeVertexList.Clear();
		usedVertexList.Clear();
		
		for (int i = 0; i < QUAD_COUNT; i++) {
			freeVertexList.Add(i);
		}
	}
	
	void Reset(){
		if (isSetUp) RecycleAllQuad();
	}
	
	void Start () {
		Setup();
	}
}
