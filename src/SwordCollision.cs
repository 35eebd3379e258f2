/*
 * On each trigger entry, spawns a hit effect at this object's position and destroys it one second
 * later.
 */
using UnityEngine;

public class SwordCollision : MonoBehaviour {

    public GameObject hitParticle;

    void OnTriggerEnter(Collider other)
    {
		Destroy(
			Instantiate(hitParticle, transform.position, Quaternion.identity), 1f);
	}

}
