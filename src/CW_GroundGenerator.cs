/*
 * Builds an endless-looking ground along the curved track from ten recycled tiles. Each tile is
 * made of three pooled quads: a centre strip and one side strip on each flank. Awake clears the
 * state. Start fetches the quads and sets their UVs once, then PreSpawn places ten tiles in a row
 * and starts a coroutine. Whenever the player's virtual z, set through SetPlayerVirPosZ, passes
 * the next threshold, the coroutine moves the oldest tile to the far end. Tile positions are flat
 * virtual coordinates, and the mesh factory bends them onto the curve.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CW_GroundGenerator : MonoBehaviour {
	
	const int NUMBER_OF_GROUND = 10;
	/// <summary>
	/// Tile length along z; it is also the gap between tile centres and the step between respawn
	/// thresholds.
	/// </summary>
	const float Z_OFFSET = 10;
	const float BEGIN_OFFSET_Z = -5;
	const int GROUND_TEX_INDEX = 0;
    const int SIDE_GROUND_TEX_INDEX = 1;
	public static CW_GroundGenerator instance;
	public CW_MeshFactory meshFactory;
	public CW_MeshPool meshPool;
    public CW_PackTextures packTextures;
	/// <summary>
	/// Player z in flat virtual space, before curving; it is only ever pushed in from outside.
	/// </summary>
	float virPlayerPosZ;
	float nextSpawnZPos;
	/// <summary>
	/// Tiles placed since the last PreSpawn; this count fixes the z of the next tile.
	/// </summary>
	int countTile;
	float nextTriggerZPos;
	List<GroundObj> groundList;
	public class GroundObj{
		public int[] quadIndex;
		public Vector3 pos;
	}
	/// <summary>
	/// Ring cursor into groundList that always points at the tile placed longest ago, which is the
	/// next one to move.
	/// </summary>
	int curGroundIndex;
	
	public void SetPlayerVirPosZ(float z){
		virPlayerPosZ = z;
	}
	
	public void Reset(){
        UpdateAtlas(0);
		virPlayerPosZ = 0;
		PreSpawn();
	}
    public void UpdateAtlas(int index)
    {
        meshFactory.UpdateAtlas(index);
    }
	
	public void PreSpawn(){
		// Stops the previous checking coroutine, so repeated Reset calls leave only one running.
		StopAllCoroutines();
		countTile = 0;
		// The first threshold is one tile ahead: with the player at 0, the first tile is recycled
		// once z passes 10.
		nextSpawnZPos = virPlayerPosZ + Z_OFFSET;
		StartCoroutine("CoCheckForNextSpawn");
		// The ten tiles get centres at -5, 5, ..., 85, so together they cover z from -10 to 90.
		for (int i = 0; i < NUMBER_OF_GROUND; i++) {
			SpawnMore();
		}
	}
	
	IEnumerator CoCheckForNextSpawn(){
		while (true) {
			if (virPlayerPosZ > nextSpawnZPos){
				SpawnMore();
				// Moves at most one tile per frame, so a large jump in player z is caught up over
				// the following frames.
				nextSpawnZPos += Z_OFFSET;
			}
			yield return null;
		}
	}

	void SpawnMore(){
		// Example: after the ten prespawned tiles, countTile is 10, giving z = -5 + 10 * 10 = 95,
		// which is right after the tile at 85.
		float zOffset = BEGIN_OFFSET_Z + countTile * Z_OFFSET;
		SetGroundPos(groundList[curGroundIndex], Vector3.forward * zOffset);
		curGroundIndex++;
		if (curGroundIndex >= NUMBER_OF_GROUND){
			curGroundIndex = 0;
		}
		countTile++;
	}
	

	public void SetGroundPos(GroundObj obj, Vector3 _pos){
		obj.pos = _pos;
        // ApplyMesh writes QUAD_NORMAL into every normal, so the whole mesh takes the value
        // computed for this tile.
        meshFactory.QUAD_NORMAL = CW_PosConverter.GetCurveVectorUp(_pos);
        // The centre strip is 10 long, and its width is 10 times its texture's width/height ratio,
        // so the texture keeps its proportions.
        meshFactory.SetInternalVertCurve(_pos, packTextures.GetRectRatio(GROUND_TEX_INDEX), Z_OFFSET);
        meshFactory.ApplyVert(obj.quadIndex[0]);

        // The side strips are centred 12.5 units to each side and use ratio 2, so each one is 20
        // units wide.
        meshFactory.SetInternalVertCurve(_pos - Vector3.right * 12.5f, 2, Z_OFFSET);
        meshFactory.ApplyVert(obj.quadIndex[1]);

        meshFactory.SetInternalVertCurve(_pos + Vector3.right * 12.5f, 2, Z_OFFSET);
        meshFactory.ApplyVert(obj.quadIndex[2]);
        // Uploads the whole mesh once for every tile moved.
        meshFactory.ApplyMesh();
	}
	
	void PrespawnGround(){
		// Setup returns early after the first call, so a pool already set up by another generator
		// is left as it is.
		meshPool.Setup();
		groundList.Clear();
		for (int i = 0; i < NUMBER_OF_GROUND; i++) {
			GroundObj ground = new GroundObj();
			ground.pos = Vector3.zero;
			ground.quadIndex = new int[3];
			// An empty pool yields -1; the factory's Apply methods then skip that quad.
			ground.quadIndex[0] = meshPool.FetchFreeQuadIndex();
			ground.quadIndex[1] = meshPool.FetchFreeQuadIndex();
			ground.quadIndex[2] = meshPool.FetchFreeQuadIndex();
            // UVs are set only here. Later UpdateAtlas calls swap the atlas texture but leave the
            // UV rects in place.
            meshFactory.SetInternalUV(GROUND_TEX_INDEX);
			meshFactory.ApplyUV(ground.quadIndex[0]);
            meshFactory.SetInternalUV(SIDE_GROUND_TEX_INDEX);
			meshFactory.ApplyUV(ground.quadIndex[1]);
            meshFactory.SetInternalUV(SIDE_GROUND_TEX_INDEX);
			meshFactory.ApplyUV(ground.quadIndex[2]);
			// New tiles are parked 1000 units up in virtual space until PreSpawn places them.
			SetGroundPos(ground, Vector3.up * 1000);
			groundList.Add(ground);
		}
		meshFactory.ApplyMesh();
	}
	
	void Initialize(){
		groundList = new List<GroundObj>();
		curGroundIndex = 0;
        virPlayerPosZ = 0;
	}
	void Setup(){
		PrespawnGround();
	}	
	
	void Awake(){
		instance = this;
		Initialize();
	}
	
	void Start () {
		Setup();
		PreSpawn();
	}
	
	void OOnGUI(){
		if (GUILayout.Button("Reset")){
			Reset();	
		}
		if (GUILayout.Button("Spawn More")){
			SpawnMore();	
		}
		if (GUILayout.Button("Update Atlas 0")){
			UpdateAtlas(0);
		}
		if (GUILayout.Button("Update Atlas 1")){
			UpdateAtlas(1);
		}
	}
}
