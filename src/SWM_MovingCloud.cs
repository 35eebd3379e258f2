/*
 * Drifts every cloud transform along world +z at speed units per second, scaled by frame time so
 * the rate does not depend on frame rate.
 */
using UnityEngine;

public class SWM_MovingCloud : MonoBehaviour {

    public Transform[] cloudTrans;

    public float speed = 1f;
	
	// Update is called once per frame
	void Update () 
    {
	    for (int i = 0; i < cloudTrans.Length; i++)
	    {
	        cloudTrans[i].position += Vector3.forward*speed*Time.deltaTime;

	    }

	}
}
