/*
 * Spins a transform by speed degrees per second around each local axis, and does nothing while
 * tran is unset.
 */
using UnityEngine;

//OVERVIEW : Rotate something forever

public class Jalratra_RotateForever : MonoBehaviour {
	
    public Transform tran;
    public Vector3 speed;

	// Update is called once per frame
	void Update () 
    {
        if (tran == null)
        {
            return;
        }

        tran.Rotate(speed * Time.deltaTime);
	}
}
