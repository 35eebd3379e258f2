/*
 * Spawns random monster prefabs at the far end of the field and walks them toward the player. The
 * two coroutines started in Start share monsterList. One adds a monster every 2–3 seconds while
 * fewer than MAX_MONS are listed, and the other moves every unfrozen monster each frame. A monster
 * that passes outOfRangeZ is destroyed, shakes the camera and costs the bow health.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ACH_MonsterSpawner : MonoBehaviour 
{
	public GameObject[] dnaPrefabArray;
	const int MAX_MONS = 10;
	
	private GameObject dnaPrefab
	{
		get { return dnaPrefabArray[Random.Range(0, dnaPrefabArray.Length)]; }
	}
	
	private List<ACH_MonsterSensor> monsterList;
	
	public ShakerWave cameraShaker;
	
	private int gridDistance = 35;
	private float gridPower = 10;
	private float spawnZ = 55;
	private float spawnRangeX = 10;
	private float outOfRangeZ = 20;
	private float minSpawnInterval = 2;
	private float maxSpawnInterval = 3;
	
	float SnapGrid(float _value)
	{
		// Integer division snaps values to multiples of 3.5 (gridDistance / gridPower), rounding
		// toward zero. 4.0 becomes 40/35 = 1, then 3.5, while -4.0 becomes -3.5, and spawnZ 55
		// becomes 550/35 = 15, then 52.5.
		return Mathf.RoundToInt(_value * gridPower) / gridDistance * gridDistance / gridPower;
	}
	
	
	IEnumerator CoSpawnLoop()
	{
		while(true)
		{
			if(monsterList.Count < MAX_MONS)
				SpawnMonster();
				
			yield return new WaitForSeconds(Random.Range(minSpawnInterval, maxSpawnInterval));
		}
	}
	
	private void SpawnMonster()
	{
		GameObject monster = Instantiate(dnaPrefab) as GameObject;
		// Before snapping, x lies between -12.5 and 7.5.
		Vector3 spawnPos = new Vector3(Random.Range(0, spawnRangeX * 2) - spawnRangeX - 2.5f, 0, spawnZ);
		
		spawnPos.x = SnapGrid(spawnPos.x);
		spawnPos.z = SnapGrid(spawnPos.z);
		
		monster.transform.position = spawnPos;
		
		ACH_MonsterSensor sensor = monster.GetComponent<ACH_MonsterSensor>();
		monsterList.Add(sensor);
	}
	
	private float walkSpeed = 0.9f;
	
	IEnumerator CoUpdateMonster()
	{
		while(true)
		{
			for(int i = 0; i < monsterList.Count; i++)
			{
				// Unity's == reports destroyed components as null, so monsters killed elsewhere
				// are dropped here. The i-- keeps the following entry from being skipped.
				if(monsterList[i] == null)
				{
					monsterList.RemoveAt(i);
					i--;
					continue;
				}
				
				if(monsterList[i].isFrost)
					continue;
				
				monsterList[i].transform.position += (-Vector3.forward) * walkSpeed * Time.deltaTime;
				
				if(monsterList[i].transform.position.z < outOfRangeZ)
				{
					Destroy(monsterList[i].gameObject);
					
					monsterList.RemoveAt(i);
					i--;

					cameraShaker.Shake();
					
					ACH_SimpleBow.Instance.DecreaseHealth();
				}
			}
			
			yield return null;
		}
	}
	
	
	private void Start()
	{
		monsterList = new List<ACH_MonsterSensor>();
		
		StartCoroutine("CoSpawnLoop");
		StartCoroutine("CoUpdateMonster");
	}
}
