/*
 * On enable, switches emission off for every child particle system, then one frame later switches
 * it back on and restarts each system together with its children.
 */
using UnityEngine;
using System.Collections;

public class CFX_ShurikenThreadFix : MonoBehaviour {	
	ParticleSystem[] systems;

	void OnEnable()
	{
		systems = GetComponentsInChildren<ParticleSystem>();
		
		foreach(var ps in systems)
			ps.enableEmission = false;
			
		StartCoroutine("WaitFrame");	
	}
	
	IEnumerator WaitFrame()
	{
		yield return null;
		
		foreach(var ps in systems)
		{
			ps.enableEmission = true; 		//re-enable now that emission buffers have been allocated
			ps.Play(true);
		}
	}
}
