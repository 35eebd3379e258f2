/*
 * After duration seconds, leaves a two-second particleDNA copy at locator's position and destroys
 * its own GameObject.
 */
using UnityEngine;

public class ALC_Expire : MonoBehaviour {
	public GameObject particleDNA;
	public Transform locator;
	public float duration = 5f;

	void Start () {
		Invoke( "Expire", duration );
	}

	void Expire () {
		Destroy( Instantiate( particleDNA, locator.position, Quaternion.identity ), 2f );
		Destroy( gameObject );
	}
}
