/*
 * Eases a transform (tran) toward whichever locator transform is currently selected. Setting index
 * picks locators[index] as the new target and restarts the easing coroutine. Start selects locator
 * 0 and snaps onto it, and other scripts reach the component through the static Instance that
 * Awake sets.
 */
using UnityEngine;
using System.Collections;

public class ACH_CCTV : MonoBehaviour 
{
	public static ACH_CCTV Instance;

	public Transform[] locators;
	public Transform tripod;
	public Transform tran;
	private int _index = 0;

	public float damping = 3;
	
	public int index
	{
		get { return _index; }
		set
		{
			_index = value;

			// The value must be a valid index into locators, because nothing here checks the
			// range.
			tripod = locators[_index];
			StopCoroutine("CoSmooth");
			StartCoroutine("CoSmooth");
		}
	}

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		index = 0;
		
		tran.position = tripod.position;
		tran.rotation = tripod.rotation;
	}
	
	IEnumerator CoSmooth()
	{
		float timepos = 0;
		
		// Eases for a fixed 3 seconds of game time, covering damping*deltaTime of the remaining
		// gap each frame (at 60 fps with damping 3, about 5% per frame), and then snaps exactly
		// onto the target.
		while(timepos < 3)
		{
			tran.position = Vector3.Lerp(tran.position, tripod.position, Time.deltaTime * damping);
			tran.rotation = Quaternion.Lerp(tran.rotation, tripod.rotation, Time.deltaTime * damping);
			
			timepos += Time.deltaTime;
			yield return null;
		}
		
		tran.position = tripod.position;
		tran.rotation = tripod.rotation;
	}
}
