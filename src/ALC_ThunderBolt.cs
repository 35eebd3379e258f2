/*
 * Moves this object straight down in world space at five units per second.
 */
using UnityEngine;

public class ALC_ThunderBolt : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.position -= Vector3.up * 5f * Time.deltaTime;
	}
}
