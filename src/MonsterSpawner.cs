/*
 * Keeps up to maxMonster monsters around the player by fetching them from a pool at random
 * intervals, and tracks them in monsterList. Spawning runs as a coroutine that starts on unfreeze
 * and stops on freeze. The interval is divided by spawnRate, which a developer console slider
 * edits. On a win or lose state, the tracked monsters' Speed is set to 0 one by one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MonsterSpawner : AdventureModeUpdate {
    public static MonsterSpawner controller;
    public GameplayDirector director;
    
    private Transform playerTran;
    private int count;

    [SerializeField]
    private List<GameObject> monsterList = new List<GameObject>();
    
    public GameObject[] monsterPrefabArray;
    public GeneralPool pool;

    public float spawnRate = 1;
    public float maxSpawnDuration = 5f;
    public float minSpawnDuration = 1f;
    public int maxMonster = 10;

    public List<GameObject> GetMonsterList() {
        return monsterList;
    }
    
    private void UpdateCount() {
        // RemoveAt shifts later entries down, so i-- makes the loop revisit the same slot;
        // afterwards count covers only active objects.
        for (int i=0;i<monsterList.Count;i++) {
            if (!monsterList[i].activeSelf) {
                monsterList.RemoveAt(i);
                i--;
            }
        }
        count = monsterList.Count;
    }

    protected override void OnFreeze() {
        enabled = true;
        StopCoroutine("CoSpawn");
    }

    protected override void OnUnFreeze() {
        if (!enabled) {
            return;
        }
        StartCoroutine("CoSpawn");
    }

    private void Awake() {
        controller = this;
    }

    private void Start() {
        playerTran = MonoPointerHub.controller.GetTran("PlayerTran");
        director = GameplayDirector.controller;
        if (playerTran == null) {
            JalratraDebug.Log("Unassign playerTran");
            enabled = false;
            return;
        }
        GP_DeveloperConsole.controller.SetSlider(3, true, "Spawn Rate", spawnRate / 5f, spawnRate);
        pool.LoadReceipt(0);
        pool.BeginPreload();
        initialized = true;
    }

    private int oldState = -1;
    private void LateUpdate() {
        // Caching the state as an int makes the result coroutine start once per change, not once
        // per frame.
        if (oldState != (int)director.gameState) {
            oldState = (int)director.gameState;
            if (director.gameState == GameplayDirector.GameState.ResultWin || director.gameState == GameplayDirector.GameState.ResultLose) {
                StopCoroutine("CoChangeToResultState");
                StartCoroutine("CoChangeToResultState");
            }
        }
    }

    private void OnGUI() {
        // The slider value is multiplied by 5, with 0.5 as the minimum. Slider 0.4 gives rate 2,
        // so the spawn wait becomes Random.Range(1, 5)/2, between 0.5 and 2.5 s.
        spawnRate = Mathf.Max(GP_DeveloperConsole.controller.GetSliderValue(3) * 5f, 0.5f);
        GP_DeveloperConsole.controller.SetSlider(3, true, "Spawn Rate", spawnRate / 5f, spawnRate);
    }

    private IEnumerator CoSpawn() {
        while (true) {
            UpdateCount();
            if (count < maxMonster) {
                Vector3 pos = playerTran.position;
                pos.y = 3f;
                float distanceFromPlayer = UnityEngine.Random.Range(15, 20f);
                // The integer Range yields 0 or 1, which places the monster 15 to 20 units ahead
                // of or behind the player in z, at height 3.
                float side = UnityEngine.Random.Range(0, 2) == 0 ? 1 : -1;
                pos.z += distanceFromPlayer * side;
                GameObject monster = pool.FetchObjectFromPool(0);
                // When the pool returns nothing, this spawn is skipped, but the wait below still
                // runs.
                if (monster != null) {
                    monster.transform.localPosition = pos;
                    monsterList.Add(monster);
                }
            }
            yield return new WaitForSeconds(Random.Range(minSpawnDuration, maxSpawnDuration) / spawnRate);
        }
    }

    public IEnumerator CoChangeToResultState() {
        for(int i=0;i<monsterList.Count;i++) {
            // The 0.1 s wait comes before each monster, so stopping ten monsters takes about one
            // second.
            yield return new WaitForSeconds(0.1f);
            MonsterModelController modelController = monsterList[i].GetComponent<MonsterModelController>();
            modelController._animator.SetInteger("Speed", 0);
        }
    }

}
