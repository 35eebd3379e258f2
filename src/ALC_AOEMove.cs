/*
 * Spawns short-lived copies of objDna along an outward spiral around this object, one every
 * interval seconds, then destroys itself after placing amount copies.
 */
using UnityEngine;
using System.Collections;

public class ALC_AOEMove : MonoBehaviour {
	public GameObject objDna;
	public int amount = 24;
	public float interval = 0.05f;
	public float lifetime = 0.5f;
	float angle;
	float distance = 1.5f;
	public float stepDistance = 0.3f;
	public float stepAngle = 30f;

	// Use this for initialization
	void Start () {
		StartCoroutine("CoSpawn");
	}

	IEnumerator CoSpawn () {
		while( amount > 0 ) {
			Vector3 pos = transform.position;
			// Mathf.Deg2Rad converts degrees to radians. With the defaults the first copy lands 1.5
			// units along +x and the second lands at 30 degrees, 1.8 units out.
			pos.x += Mathf.Cos( angle * Mathf.Deg2Rad ) * distance;
			pos.z += Mathf.Sin( angle * Mathf.Deg2Rad ) * distance;

			angle += stepAngle;
			distance += stepDistance;

			Destroy( Instantiate( objDna, pos, Quaternion.identity ), lifetime );
			amount -- ;		
			yield return new WaitForSeconds( interval );
		}
		Destroy( gameObject );
	}
}
