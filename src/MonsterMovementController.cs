/*
 * Moves a monster through a CharacterController along the z axis and vertically. Walking, gravity
 * and jumps read public key flags that another script sets, while flying and knockback add to the
 * same moveVector. Update applies that vector once per frame during Play, then clears it.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Monster movement controller.
/// </summary>
public class MonsterMovementController : MonoBehaviour {
    
    #region GENERAL_VARIABLES
    public CharacterController myCharacterController;
    private Transform _tran;
    private Vector3 moveVector;
    public MonsterModelController modelController;
    private GameplayDirector mDirector;
    #endregion

    #region KEY_VARIABLES
    public bool rightKey = false;
    public bool leftKey = false;
    public bool jumpKey = false;
    #endregion

    #region MOVING
    public float walkSpeed = 10;
    public float gravity = -30;
    public float jumpSpeed = 6;
    public float floorPos = -50;
    #endregion

    #region INNER_VARIABLES
    private float vY;
    public bool isFly;
    #endregion

    #region RESPAWN_POSITION

    private Vector3 beginPosition = Vector3.zero;

    #endregion


    #region AWAKE_START
    private void Awake() {
        _tran = transform;
        beginPosition = _tran.position;
    }

    private void Start() {
        mDirector = GameplayDirector.controller;
    }
    #endregion

    #region UPDATE
    private void Update() {
        if (mDirector.gameState != GameplayDirector.GameState.Play) {
            return;
        }
        if (!isFly) {
            WalkUpdate();
            GravityUpdate();
            RespawnIfFall();
        }
        // Each contribution is already scaled by deltaTime; zeroing the vector after Move keeps
        // any of them from being applied twice.
        myCharacterController.Move(moveVector);
        moveVector = Vector3.zero;
    }
    #endregion

    #region GENERAL_FUNCTION

    /// <summary>
    /// Aims in the y-z plane, with seed added to the angle in radians to bend the path. For
    /// example, a target 3 up and 4 ahead gives atan2 0.644, and seed 0.5 makes it 1.144. At speed
    /// 3 with deltaTime 0.02, that steps about 0.025 in z and 0.055 in y.
    /// </summary>
    public void FlyToTarget(Vector3 targetPos, float speed, float seed = 0f) {
        float diffY = targetPos.y - _tran.position.y;
        float diffZ = targetPos.z - _tran.position.z;
        float angle = Mathf.Atan2(diffY, diffZ);
        angle += seed;
        moveVector.z += Mathf.Cos(angle) * speed * Time.deltaTime;
        moveVector.y += Mathf.Sin(angle) * speed * Time.deltaTime;
    }

    private void WalkUpdate() {
        if (rightKey) {
            leftKey = false;
            moveVector.z += walkSpeed * Time.deltaTime;
            modelController.faceDirection = true;
            modelController._animator.SetInteger("Speed", 1);
        } else if (leftKey) {
            rightKey = false;
            moveVector.z -= walkSpeed * Time.deltaTime;
            modelController.faceDirection = false;
            modelController._animator.SetInteger("Speed", 1);
        } else {
            modelController._animator.SetInteger("Speed", 0);
        }
    }

    private void GravityUpdate() {
        if (myCharacterController.isGrounded) {
            vY = 0f;
            // A jump starts only from the ground; a press made in the air is cleared below and
            // lost.
            if (jumpKey) {
                jumpKey = false;
                vY = jumpSpeed;
            }
        } else {
            if (jumpKey) {
                jumpKey = false;
            }
            // With the defaults, a jump at 6 against gravity -30 peaks after 0.2 s, about 0.6
            // units up.
            vY += gravity * Time.deltaTime;
        }
        moveVector.y += vY * Time.deltaTime;
    }

    private void RespawnIfFall() {
        // Falling under floorPos, which is -50 by default, hands the whole object back to the
        // shared pool.
        if (_tran.position.y < floorPos) {
            GeneralPool.Instance.RecycleObjectToPool(gameObject);
            return;
        }
    }

    private float bounceForce = 10f;

    public void BounceOff(float force, bool direction, float damping = 10) {
        StartCoroutine(CoBounceOff(force, direction, damping));
    }

    private IEnumerator CoBounceOff(float force, bool direction, float damping) {
        this.bounceForce = force;
        // With force 10, damping 10 and deltaTime 0.02, the force drops by a fifth each frame and
        // stops after about 24 frames. A second call resets this shared field, which both
        // coroutines then add and decay.
        while (this.bounceForce > 0.05f) {
            moveVector.z += this.bounceForce * Time.deltaTime * (direction ? 1 : -1);
            this.bounceForce = Mathf.Lerp(bounceForce, 0, Time.deltaTime * damping);
            yield return null;
        }
    }
    #endregion
}
