/*
 * The totem a missile carries: id is its magic ID. When the missile meets the ground, the
 * ACH_TotemGenerator places that totem where it landed.
 */
using UnityEngine;

public class ACH_TotemMissile : MonoBehaviour
{
	public int id;

	private void OnTriggerEnter(Collider other)
	{
		if(other.GetComponent<ACH_GroundSensor>() != null)
			ACH_TotemGenerator.Instance.Generate(id, transform.position);
	}
}
