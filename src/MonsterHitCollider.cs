/*
 * Handles damage to a pooled monster. Any trigger entry during Play deals the player's attack
 * power. ReceiveDamage stuns a flying monster or bounces a grounded one, spawns a hit effect and
 * subtracts hp. At zero hp or below, it resets hp, returns the monster to the pool, spawns an
 * explosion and reports the kill to ComboController. Otherwise the collider stays off for one
 * player attack interval.
 */
using UnityEngine;
using System.Collections;

public class MonsterHitCollider : MonoBehaviour {
	public GameObject monsterObject;
	public MonsterStateMachine stateMachine;

	public int hp = 3;
	int initHp;

	public GameObject hitParticle, explodeParticle;

	void Awake() {
		initHp = hp;
	}

	void OnTriggerEnter(Collider other) {
		if(GameplayDirector.controller.gameState != GameplayDirector.GameState.Play) return;
		// Only trigger hits count toward combos, since isCheckCombo defaults to false for other
		// callers.
		ReceiveDamage(PlayerGPStat.sharedInstance.GetAttackPower(), other.transform.position, true);
	}
	
	public void ReceiveDamage(int damage, Vector3 attackerPos, bool isCheckCombo = false) {
		if(stateMachine.movementController.isFly) stateMachine.Stun();
		else stateMachine.movementController.BounceOff(20f, (attackerPos.z < transform.position.z), 20f);
		GameObject hitEffect = Instantiate(hitParticle, attackerPos, Quaternion.identity) as GameObject;
		hitEffect.transform.parent = TempObjectHolder.shareInstance;
		Destroy(hitEffect, 1f);

		hp -= damage;
		if(hp <= 0) {
			RemoveMonsterObj();
			GameObject explosion = Instantiate(explodeParticle, transform.position, Quaternion.identity) as GameObject;
			explosion.transform.parent = TempObjectHolder.shareInstance;
			Destroy(explosion, 1.5f);

			if(ComboController.controller != null) {
				ComboController.controller.IncreaseMonsterKilled();
				
				if(isCheckCombo) ComboController.controller.CheckCombo();
			}
		} else {
			// With agi at 2, the interval is 0.5 seconds, or 0.25 in berserk; a 3-hp monster takes
			// three normal hits or two berserk hits.
			StartCoroutine("CoInvulnerable");
		}
	}
	
	IEnumerator CoInvulnerable() {
		GetComponent<Collider>().enabled = false;
		yield return new WaitForSeconds(PlayerGPStat.sharedInstance.GetAttackInterval());
		GetComponent<Collider>().enabled = true;
	}

	void RemoveMonsterObj() {
		// hp is restored before pooling, so a reused monster starts again at its initial value.
		hp = initHp;
		GeneralPool.Instance.RecycleObjectToPool(monsterObject);
	}
}
