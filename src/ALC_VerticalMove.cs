/*
 * Every interval seconds, leaves a short-lived objDna copy at its current position and then steps
 * 3.5 units along world forward. After amount copies, 35 units with the defaults, it destroys
 * itself.
 */
using UnityEngine;
using System.Collections;

public class ALC_VerticalMove : MonoBehaviour {

	public GameObject objDna;
	public int amount = 10;
	public float interval = 0.1f;
	public float lifetime = 0.2f;
	const float gridLength = 3.5f;

	// Use this for initialization
	void Start () {
		StartCoroutine("CoSpawn");
	}
	
	IEnumerator CoSpawn () {
		while( amount > 0 ) {
			Destroy( Instantiate( objDna, transform.position, Quaternion.identity ), lifetime );
			transform.position += Vector3.forward * gridLength;
			amount -- ;		
			yield return new WaitForSeconds( interval );
		}
		Destroy( gameObject );
	}
}
