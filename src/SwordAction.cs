/*
 * Runs the player's attack and crouch as a cycle of coroutines. WaitForInput polls for the z key,
 * the attack flag or the crouch flag and starts the matching action. It then starts DenyInput,
 * which swallows attack presses until the action calls ChangeToInputState to resume polling. An
 * attack steps through animation ids, enables the sword colliders for one attack interval and
 * calls BounceOff with a force scaled by that interval.
 */
using UnityEngine;
using System.Collections;

public class SwordAction : MonoBehaviour
{
    /// <summary>
    /// Highest attack animation id; starting from 0, successive attacks use ids 1, 2, 3, 0, 1 and
    /// so on.
    /// </summary>
    private const int MAX_ATTACK_ID = 3;
    public ModelController modelController;
    public MovementController _movementController;
    public float pushForce = 10f;
    public Collider[] swordColliders;

    private PlayerGPStat playerStat;
    private int cacheAttackId;

    //debug code
    void OnGUI()
    {
        // Slider value times ten, rounded: 0.73 becomes agility 7, and the next call snaps the
        // slider back to 0.7.
        playerStat.agi = Mathf.RoundToInt(
            GP_DeveloperConsole.controller.GetSliderValue(0) * 10f
            );
        GP_DeveloperConsole.controller.SetSlider(
            0, true, "AGI", playerStat.agi * 0.1f, playerStat.agi
        );
    }

    // Use this for initialization
    void Start()
    {
        playerStat = PlayerGPStat.sharedInstance;
        // Colliders start off, so the sword only registers hits during an attack.
        DisableSwordColliders();
        // Started by name because ChangeToInputState stops DenyInput by name, which Unity allows
        // only for coroutines started with a string.
        StartCoroutine("WaitForInput");
        GP_DeveloperConsole.controller.SetSlider(
            0, true, "AGI", playerStat.agi * 0.1f, playerStat.agi
        );
    }

    void ChangeToInputState()
    {
        modelController.CancleAnimation(1);
        StopCoroutine("DenyInput");
        StartCoroutine("WaitForInput");
    }

    IEnumerator DenyInput()
    {
        while (true)
        {
            // Clearing the flag every frame keeps a press made during an action from firing an
            // attack once the action ends.
            if (_movementController.attackKey)
            {
                _movementController.attackKey = false;
            }
            yield return null;
        }
    }

    IEnumerator WaitForInput()
    {
        while (true)
        {
            // Attack is checked before crouch, so a frame with both starts an attack.
            if (Input.GetKeyDown("z") || _movementController.attackKey)
            {
                _movementController.attackKey = false;
                StartCoroutine("CoSwordAttack");
                break;
            }

            if (_movementController.croachCommand)
            {
                StartCoroutine("CoCroach");
                break;
            }

            yield return null;
        }

        // Reached only after an action has started; DenyInput keeps running until that action
        // calls ChangeToInputState.
        StartCoroutine("DenyInput");
    }

    IEnumerator CoSwordAttack()
    {
        cacheAttackId++;
        if (cacheAttackId > MAX_ATTACK_ID)
            cacheAttackId = 0;

        modelController.PlayAnimation(
            cacheAttackId, playerStat.GetAttackInterval(), 2, true, false);

        EnableSwordColliders();
        // The push grows with the attack interval; for example, an interval of 0.5 gives 5 with
        // the default pushForce.
        _movementController.BounceOff(
            pushForce * playerStat.GetAttackInterval(), _movementController.GetFaceDirection());

        yield return new WaitForSeconds(playerStat.GetAttackInterval());

        DisableSwordColliders();
        ChangeToInputState();
    }

    IEnumerator CoCroach()
    {
        // An infinite length holds the crouch animation for as long as the crouch flag stays set.
        modelController.PlayAnimation((int)ModelController.ActionName.Crouch, Mathf.Infinity, 1, false, false);

        while (_movementController.croachCommand)
        {
            yield return null;
        }

        ChangeToInputState();
    }

    void EnableSwordColliders()
    {
        for (int a = 0; a < swordColliders.Length; a++)
        {
            swordColliders[a].enabled = true;
        }
    }

    void DisableSwordColliders()
    {
        for (int a = 0; a < swordColliders.Length; a++)
        {
            swordColliders[a].enabled = false;
        }
    }
}
