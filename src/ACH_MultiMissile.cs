/*
 * Works like ACH_LinearMissile, but after delayTime it scatters jerichoAmount arrows at random
 * points within jerichoRadius of the bow's target, all in one frame. The target is taken at Start,
 * and spawnLocator is destroyed jerichoInterval seconds after the burst.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ACH_MultiMissile : MonoBehaviour 
{
	public GameObject bulletDNA;
	public Transform spawnLocator;
	Vector3 spawnPos;
	Vector3 locatorPos;
	
	public GameObject winkParticle;
	
	public float fireSpeed = 5;
	
	public AudioClip fireClip;
	
	public float jerichoRadius = 1;
	public int jerichoAmount = 10;
	public float jerichoInterval = 0.01f;
	
	public float delayTime = 1;
	
	private void Start()
	{
		// Requires ACH_SimpleBow.Instance to exist before this Start runs, and the target is fixed
		// at this moment.
		locatorPos = ACH_SimpleBow.Instance.targetLocator.position;
		
		Invoke("FireJericho", delayTime);
	}
	
	private void FireArrow(Vector3 pos)
	{
		GameObject arrow = Instantiate(bulletDNA) as GameObject;
		
		ACH_Projectile.Instance.Fire(arrow.transform, spawnPos, pos, fireSpeed);
		
		AudioSource.PlayClipAtPoint(fireClip, Vector3.zero);
	}

	private void FireJericho()
	{
		spawnPos = spawnLocator.position;
		
		CreateParticle(spawnPos);
		StartCoroutine("CoFireJerichoArrow");
	}

	IEnumerator CoFireJerichoArrow()
	{
		for(int i = 0; i < jerichoAmount; i++)
		{
			// The circle's y maps to world z, which keeps every target level with the locator.
			Vector2 randCircle = Random.insideUnitCircle * jerichoRadius;
            FireArrow(locatorPos + new Vector3(randCircle.x, 0, randCircle.y));
		}
		
		yield return new WaitForSeconds(jerichoInterval);
		Destroy(spawnLocator.gameObject);
	}
	
	void CreateParticle(Vector3 pos)
	{
		GameObject particle = Instantiate(winkParticle, pos, Quaternion.identity) as GameObject;
		
		Destroy(particle, 1);
	}
}
