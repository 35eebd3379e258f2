/*
 * Holds a transform and two positions, hidePos and showPos, with no behaviour.
 */
using UnityEngine;

public class DroneNode : MonoBehaviour {
	public Transform tran;
	public Vector3 hidePos;
	public Vector3 showPos;
}
