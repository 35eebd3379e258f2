/*
 * Keeps a trail of randomly chosen scenery objects ahead of the player along a curved track. A
 * coroutine compares a spawn cursor with the player's position and fetches one object per frame
 * from a PoolSwitcher until the cursor leads by 30 units, placing each beside the track and
 * turning it toward a billboard target. At most 30 placed objects are tracked, and older ones go
 * back to the pool. Reset and ChangePoolBit stop spawning, pull the cursor back 30 units and
 * restart it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnvironmentGeneratorWithSwitcher : MonoBehaviour {
	private const int NUMBER_OF_EXISTING_OBJ = 30;
	private const float SPAWN_LENGTH = 30f;
	private const int MAX_ENVIRONMENT_TYPE = 25;

	public Transform billboardTargetTran;
	public PoolSwitcher poolSwitcher;
	
	private KnightGameplay00 knightGameplay;
	public KnightGameplayView gameplayView;
	
	private List<Transform> objTranList;
	
	private float cumulativeSpawnPos;
	
	private float cacheRad;
	
	private void ApplyCurvePosAndAngle(Transform tran, Vector3 virPos) {
		// GetCurvePos also outputs the track angle in radians, which becomes the X rotation in
		// degrees.
		tran.position = CW_PosConverter.GetCurvePos(virPos, out cacheRad);
		tran.eulerAngles = Vector3.right * cacheRad * Mathf.Rad2Deg;
	}
	
	public void ChangeEnvironment(int index) {
		poolSwitcher.ChangePoolBit(index);
	}
	
	public float GetPlayerPos() {
		// Virtual position times the view's node distance gives distance along the track.
		return knightGameplay.GetVPos() * gameplayView.GetNodeDistance();
	}
	
	private int GetIndexFromShuffleList() {
		// Integer Random.Range excludes the upper bound, so types 0 to 24.
		return Random.Range(0, MAX_ENVIRONMENT_TYPE);
	}
	
	private IEnumerator CoUpdate() {
		while(true) {
			// At most one spawn per frame, so a large jump in player position is filled over
			// several frames.
			if(cumulativeSpawnPos < GetPlayerPos()+SPAWN_LENGTH) {
				SpawnMore();
			}
			yield return null;
		}
	}
	
	private void SpawnMore() {
		GameObject envObj = poolSwitcher.Fetch(GetIndexFromShuffleList());
		// With no object available the cursor stays put, so the next frame retries.
		if(envObj == null) {
			return;
		}
		Transform tran = envObj.transform;
		cumulativeSpawnPos += Random.Range(0f, 5f);
		// One chance in five puts the object 5–10 units to +X; otherwise it goes 5–10 units to −X.
		bool isRightSide = Random.Range(0, 5) == 0;
		if(isRightSide) {
			ApplyCurvePosAndAngle(tran, Vector3.forward*cumulativeSpawnPos + Vector3.right*Random.Range(5f, 10f));
		} else {
			ApplyCurvePosAndAngle(tran, Vector3.forward*cumulativeSpawnPos - Vector3.right*Random.Range(5f, 10f));
		}
		
		objTranList.Add(tran);
		if(objTranList.Count > NUMBER_OF_EXISTING_OBJ) {
			// Once more than 30 are tracked, only the oldest is recycled and dropped.
			if(objTranList[0] != null) {
				poolSwitcher.Recycle(objTranList[0].gameObject);
			}
			objTranList.RemoveAt(0);
		}
		UpdateBillboard();
	}
	
	private void UpdateBillboard() {
		// With exactly 29 tracked objects only the second half, from index 14, is turned;
		// otherwise every tracked object is.
		for(int i=( objTranList.Count == 29 ) ? ( objTranList.Count/2 ) : 0; i<objTranList.Count; i++) {
			objTranList[i].LookAt(billboardTargetTran, objTranList[i].up);
			// LookAt aims forward at the target; the 180° spin turns the object's other side
			// toward it.
			objTranList[i].Rotate(0f, 180f, 0f);
		}
	}
	
	private void Initialize() {
		knightGameplay = KnightGameplay00.Instance;
		
		objTranList = new List<Transform>();
		cumulativeSpawnPos = 0f;
	}

	public void ResetCumulativeSpawnPos() {
		cumulativeSpawnPos = 0f;
	}
	
	public void Reset(int poolBit = 0, bool isDisposeAllImmediately = true) {
		StopCoroutine("CoUpdate");
		
		cumulativeSpawnPos -= SPAWN_LENGTH;
		objTranList.Clear();
		objTranList = new List<Transform>();

		// Both pools have delayed preloading switched off before the switcher is reset.
		poolSwitcher.curPool.isPreloadWithDelay = false;
		poolSwitcher.otherPool.isPreloadWithDelay = false;
		// CoUpdate restarts only from this callback handed to the switcher's Reset.
		poolSwitcher.Reset(poolBit, 1, delegate() {
			StartCoroutine("CoUpdate");
		}, isDisposeAllImmediately);
	}

	public void ChangePoolBit(int poolBit = 0) {
		StopCoroutine("CoUpdate");
		
		cumulativeSpawnPos -= SPAWN_LENGTH;
		objTranList.Clear();
		objTranList = new List<Transform>();
		
		poolSwitcher.ChangePoolBit(poolBit);
		StartCoroutine("CoUpdate");
	}
	
	public void Setup() {
		poolSwitcher.Setup(0, 1, delegate() {});
	}
	
	void Awake() {
		Initialize();
	}
	
	void Start () {}
	
	void OOnGUI() {
		if(GUILayout.Button("Load 0")) {
			poolSwitcher.ChangePoolBit(0);
		}
		
		if(GUILayout.Button("Load 1")) {
			poolSwitcher.ChangePoolBit(1);
		}
	}
}
