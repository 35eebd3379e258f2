/*
 * Applies damage when a monster bullet or sword enters the player's trigger during play. A fatal
 * hit sets the game to ResultLose and plays a death animation chosen by the attacker's side. A non-fatal
 * hit plays a hit animation and starts a blinking invulnerable spell. Both cases spawn a
 * one-second particle and knock the player away from the attacker.
 */
using UnityEngine;
using System.Collections;

public class PlayerHealth : MonoBehaviour {
    public MovementController movementController;
    public ModelController modelController;
    public GameObject hitParticle;
    public GameObject model;

    void Start() {
        // Debug key h takes 50 HP directly, then runs the normal hit path with a collider taken
        // from pool 1.
        GP_DeveloperConsole.controller.AddKeyCommand("h",
                                                     () => {
                                                     GameplayDirector.controller.stageStat.DecreaseHPThenDie(50);
                                                     OnTriggerEnter(GeneralPool.Instance.FetchObjectFromPool(1).GetComponent<Collider>());
                                                     });
    }

    void OnTriggerEnter(Collider other) {
        if (GameplayDirector.controller.gameState != GameplayDirector.GameState.Play) {
            return;
        }

        int damage = 0;
        MonsterBullet monsterBullet = other.gameObject.GetComponent<MonsterBullet>();
        if (monsterBullet != null) {
            damage = monsterBullet.damage;
            // Bullets go back to the pool on impact.
            GeneralPool.Instance.RecycleObjectToPool(other.gameObject);
        } else {
        MonsterSword monsterSword = other.gameObject.GetComponent<MonsterSword>();
        if (monsterSword != null) {
            damage = monsterSword.damage;
            // Disabling the sword's collider keeps one swing from hitting twice.
            other.enabled = false;
        } else {//if cannot find then just pass
            return;
        }
        }
        // A true result is handled as death. No invulnerability follows, and the ResultLose state blocks
        // any later hits.
        if ( GameplayDirector.controller.stageStat.DecreaseHPThenDie(damage)) {
            ModelController.ActionName action = ModelController.ActionName.DieBack;

            // DieFront is chosen when the attacker's z lies on the side picked by the
            // face-direction flag; otherwise DieBack is used.
            if (this.movementController.GetFaceDirection()) {
                if (other.transform.position.z < this.transform.position.z)
                    action = ModelController.ActionName.DieFront;
            } else {
                if (other.transform.position.z > this.transform.position.z)
                    action = ModelController.ActionName.DieFront;
            }
            GameplayDirector.controller.gameState = GameplayDirector.GameState.ResultLose;
            modelController.PlayAnimation((int)action, float.PositiveInfinity, 2, false, false);
        } else {
            modelController.PlayAnimation((int)ModelController.ActionName.Hurt, 0.67f, 2, true, false);
           StartCoroutine ("CoInvulnerable");
        }
        GameObject newParticle = Instantiate(hitParticle, transform.position, Quaternion.identity ) as GameObject;
        newParticle.transform.parent = TempObjectHolder.shareInstance;
        Destroy(newParticle, 1f);
        movementController.BounceOff(20f, other.transform.position.z < this.transform.position.z);


    }

    IEnumerator CoInvulnerable () {
        // With the collider off, no trigger hits register. Eight 0.1 s steps alternate hidden and
        // shown over 0.8 s, and then the model and collider are restored.
        GetComponent<Collider> ().enabled = false;
        int blinkleft = 8;
        while ( blinkleft > 0) {
            model.SetActive (blinkleft % 2 != 0);
            yield return new WaitForSeconds (0.1f);
            blinkleft--;
        }
       
        model.SetActive (true);
        GetComponent<Collider> ().enabled = true;
    }



}
