/*
 * Holds one set of chance weights for PossibilityManager.LoadOrder.
 */
using UnityEngine;

public class PossibilityOrder : MonoBehaviour {

	public float[] chanceArray;
}
