/*
 * Start and Update are empty; attaching it adds no behaviour.
 */
using UnityEngine;

public class NumberParticle : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
