/*
 * Gives button-press feedback: Display spawns a particle at locator, shrinks tran to OFFSET of its
 * Awake scale, eases it back over DURATION seconds through CoGarbage and then destroys the
 * particle. OnEnable restores the scale and removes a leftover particle, since Unity stops
 * coroutines when the object is disabled.
 */
using UnityEngine;
using System.Collections;

public class SimpleButtonEffect : MonoBehaviour {

	//-------------------------------------------------------------------
	// static members

	private static readonly float DURATION = 2f;
	/// <summary>
	/// A scale of (1,1,1) starts the press at (0.6,0.6,0.6).
	/// </summary>
	private static readonly float OFFSET = 0.6f;

	//-------------------------------------------------------------------
	// public

	// ranking
	public Transform tran;
	public GameObject particlePrefab;
	GameObject cacheObj;
	public Transform locator;

	//-------------------------------------------------------------------
	// private

	private Vector3 initScale;
	private float timepos;

	//-------------------------------------------------------------------
	// methods

	// Use this for initialization
	void Awake () {
		initScale = tran.localScale;
		timepos = 0f;
	}
	
	
	void OnEnable()
	{
		// Clears anything a coroutine cut short by disabling left behind.
		tran.localScale = initScale;
		if( cacheObj != null )
		{
			Destroy( cacheObj );
			cacheObj = null;
		}
	}

	public void Display()
	{
		if( cacheObj != null )
		{
			Destroy( cacheObj );
			cacheObj = null;
		}
		
		// Stopping first keeps an older run from destroying the new particle.
		StopCoroutine( "CoGarbage" );
		cacheObj = GameObject.Instantiate( particlePrefab, locator.position, Quaternion.identity ) as GameObject;
		StartCoroutine( "CoGarbage" );
	}

	IEnumerator CoGarbage()
	{
		tran.localScale = initScale * OFFSET;
		timepos = 0f;
		while( timepos < DURATION )
		{
			tran.localScale = Vector3.Lerp( tran.localScale, initScale, Time.deltaTime * 10f );
			timepos += Time.deltaTime;
			yield return null;
		}
		
		tran.localScale = initScale;
		if( cacheObj != null )
		{
			Destroy( cacheObj );
			cacheObj = null;
		}
	}
}
