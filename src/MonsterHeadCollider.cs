/*
 * When the player enters this trigger, it calls BounceOff with a direction taken from which side
 * of the head the player is on along z. The collider then switches off for 0.1 seconds so the same
 * contact cannot repeat.
 */
using UnityEngine;
using System.Collections;

public class MonsterHeadCollider : MonoBehaviour {
	public MonsterMovementController movementController;

	void OnTriggerEnter(Collider other) {
		if(other.CompareTag("Player")) {
			movementController.BounceOff(20f, (other.transform.position.z < transform.position.z), 10f);
			StartCoroutine("CoDisableCollider");
		}
	}

	IEnumerator CoDisableCollider() {
		GetComponent<Collider>().enabled = false;
		yield return new WaitForSeconds(0.1f);
		GetComponent<Collider>().enabled = true;
	}
}
