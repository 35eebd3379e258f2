using UnityEngine;

public class ACH_GroundSensor : MonoBehaviour 
{
	public GameObject explosivePrefab;
	public AudioClip explosionClip;

	private void CreateParticle(Vector3 pos)
	{
		GameObject p = Instantiate(explosivePrefab, pos, Quaternion.identity) as GameObject;
		p.transform.parent = transform;
		
		Destroy(p, 3);
		
		p = null;
	}

	private void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("Totem")) return;
		
		CreateParticle(other.transform.position);
		Destroy(other.gameObject);
		AudioSource.PlayClipAtPoint(explosionClip, Vector3.zero);
	}
}
