/*
 * A trigger that destroys any collider entering it except those tagged Totem, spawns an explosion
 * effect parented to itself for 3 seconds and plays a sound at the world origin.
 */
using UnityEngine;

public class ACH_GroundSensor : MonoBehaviour 
{
	public GameObject explosivePrefab;
	public AudioClip explosionClip;

	private void CreateParticle(Vector3 pos)
	{
		GameObject particle = Instantiate(explosivePrefab, pos, Quaternion.identity) as GameObject;
		particle.transform.parent = transform;
		
		Destroy(particle, 3);
	}

	private void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("Totem")) return;
		
		CreateParticle(other.transform.position);
		Destroy(other.gameObject);
		AudioSource.PlayClipAtPoint(explosionClip, Vector3.zero);
	}
}
