/*
 * On start, spawns one particleDNA copy at targetTran's position and removes it two seconds later.
 */
using UnityEngine;

public class ALC_DeployParticle : MonoBehaviour {

	public GameObject particleDNA;
	public Transform targetTran;

	// Use this for initialization
	void Start () {
		Destroy( Instantiate( particleDNA, 
		                     targetTran.position, 
		                     Quaternion.identity ), 2f );
	}
}
