/*
 * Runs a monster's behavior as a four-state machine that drives MonsterMovementController and
 * MonsterModelController. During Play, Update measures the gap to the player and moves Idle to
 * WalkAround, and WalkAround to Hunt and back, by the sight radius. Stun is entered through Stun()
 * and left by a timer. Each state write stops every coroutine on this component and starts the
 * walking or flying variants for the new state, chosen by movementController.isFly. Those
 * coroutines steer by setting key flags or calling FlyToTarget, and the attacks fetch bullets from
 * GeneralPool.
 */
using UnityEngine;
using System.Collections;

public class MonsterStateMachine : MonoBehaviour {
    #region CONSTANT
    private const float screenRangeWidth = 20f;
    private const float COLLIDE_RANGE = 1f;
    private const float WALK_AROUND_RANGE = 5f;
    #endregion

    #region STATE_MACHINE
    public enum StateMC {
        Idle,
        WalkAround,
        Hunt,
        Stun
    }

    #endregion

    #region GENERAL_VARIABLES

    private GameplayDirector mDirector;
    private Vector2 diffPlayerPos = Vector2.zero;
    public MonsterMovementController movementController;
    public MonsterModelController modelController;
    private Transform mPlayerTran;
    public Collider swordCollider;
    private Transform _tran;
    #endregion
    
    #region WALK_AROUND_STATE
    private float waypointZ;
    #endregion

    #region STUN_STATE
    #endregion

    #region FLY_AROUND_STATE
    public Vector3[] flyWaypoints;
    private float flySeed;
    private float sightRadius = 3f;
    #endregion

    #region STATE_MACHINE
    private StateMC mState;

    public StateMC stateMC {
        get {
            return mState;
        }
        set {
            mState = value;
            // Stopping every coroutine ends the previous state's loops, any pending stun timer and
            // any sword attack before the new state's coroutines start.
            StopAllCoroutines();
            if (mState == StateMC.Idle) {
                modelController.myEmotion = MonsterModelController.Emotion.Meh;
            } else if (mState == StateMC.WalkAround) {
                StartCoroutine(movementController.isFly ? "CoFlyAround" : "CoWalkAround");
                modelController.myEmotion = MonsterModelController.Emotion.Happy;
            } else if (mState == StateMC.Hunt) {
                StartCoroutine(movementController.isFly ? "CoFlyHunt" : "CoHunt");
                // Hunting runs two loops together: one steers toward the player, and the other
                // decides on an attack once per second.
                StartCoroutine(movementController.isFly ? "CoFlyAttack" : "CoAttack");
                modelController.myEmotion = MonsterModelController.Emotion.Angry;
            } else if (mState == StateMC.Stun) {
                movementController.leftKey = false;
                movementController.rightKey = false;
                modelController.myEmotion = MonsterModelController.Emotion.Meh;
            }
        }
    }

    #endregion

    private void RandomSightRadius() {
        // The radius is uniform in 5 to 20. Values above 19.5, about one in thirty, become 200, so
        // that monster notices the player from practically any distance.
        sightRadius = UnityEngine.Random.Range(5f, screenRangeWidth);
        if (sightRadius > screenRangeWidth - 0.5f) {
            sightRadius = 200f;
        }
    }

    /// <summary>
    /// When this is called before Start, the tag lookup in Start is skipped.
    /// </summary>
    public void SetPlayerTran(Transform _playerTran) {
        mPlayerTran = _playerTran;
    }
    #region AWAKE_START
    private void Awake() {
        _tran = transform;
        RandomSightRadius();
        if (swordCollider != null) {
            swordCollider.enabled = false;
        }
    }

    

    private void Start() {
        if (mPlayerTran == null) {
            mPlayerTran = GameObject.FindGameObjectWithTag("Player").transform;
        }
        mDirector = GameplayDirector.controller;
    }

    #endregion

    #region UPDATE

    private void Update() {
        if (mDirector.gameState != GameplayDirector.GameState.Play) {
            return;
        }
        CalculateDiffPos();
        DetectChangeState();
    }

    private void DetectChangeState() {
        // Idle switches to WalkAround on the first Play frame. The same radius is used to enter
        // and to leave Hunt, and Stun is never changed here.
        if (mState == StateMC.Idle) {
            stateMC = StateMC.WalkAround;
        } else if (mState == StateMC.WalkAround) {
            if (CheckIfPlayerInSight()) {
                stateMC = StateMC.Hunt;
            }
        } else if (mState == StateMC.Hunt) {
            if (!CheckIfPlayerInSight()) {
                stateMC = StateMC.WalkAround;
            }
        }
    }
    #endregion

    #region STUN_STATE
    public void Stun() {
        // Stunning a monster that is already stunned records Idle, so it recovers into Idle and
        // then into WalkAround on the next Play frame.
        StateMC previousState = mState == StateMC.Stun ? StateMC.Idle : mState;
        stateMC = StateMC.Stun;
        // This starts after the setter, whose StopAllCoroutines would otherwise cancel it; the
        // timer runs whatever the game state is.
        StartCoroutine(CoStun(previousState));
    }
    private IEnumerator CoStun(StateMC prevState) {
        yield return new WaitForSeconds(0.75f);
        stateMC = prevState;
    }

    #endregion

    #region WALK_AROUND_STATE
    private void MarkNextWalkAroundWaypoint() {
        // Picks a point within 2.5 units either side of the current z; at z 10 it lies between 7.5
        // and 12.5.
        waypointZ = _tran.position.z + UnityEngine.Random.Range(0f, WALK_AROUND_RANGE) - WALK_AROUND_RANGE * 0.5f;
    }

    private IEnumerator CoWalkAround() {
        float timePos = 0f;
        float duration = 0f;
        while (true) {
            if (mDirector.gameState != GameplayDirector.GameState.Play) {
                yield return null;
                continue;
            }
            modelController.myEmotion = MonsterModelController.Emotion.Meh;
            movementController.leftKey = false;
            movementController.rightKey = false;
            // The monster pauses with keys released for 1 to 3 s. It then walks toward a fresh
            // waypoint for at most 0.5 to 2 s, or until it is within 0.1 units of it.
            yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 3f));
            modelController.myEmotion = MonsterModelController.Emotion.Happy;
            duration = UnityEngine.Random.Range(0.5f, 2f);
            MarkNextWalkAroundWaypoint();
            timePos = 0f;
            while (timePos < duration) {
                if (Mathf.Abs(_tran.position.z - waypointZ) < 0.1f) {
                    break;
                }
                // Keys set here stay set after the step ends; the next pass through the loop
                // clears them before pausing.
                if (_tran.position.z > waypointZ) {
                    movementController.leftKey = true;
                    movementController.rightKey = false;
                } else {
                    movementController.leftKey = false;
                    movementController.rightKey = true;
                }
                timePos += Time.deltaTime;
                yield return null;
            }
        }
    }
    #endregion

    #region FLY_AROUND_STATE
    private IEnumerator CoFlyAround() {
        flyWaypoints = new Vector3[4];
        // Four waypoints are placed around the spot where flying began: 3 units either side in z
        // at height 4, and at that z at heights 2 and 6. The x position is kept.
        flyWaypoints[0] = Vector3.up * 4 + Vector3.forward * (_tran.position.z - 3.0f) + Vector3.right * _tran.position.x;
        flyWaypoints[1] = Vector3.up * 4 + Vector3.forward * (_tran.position.z + 3.0f) + Vector3.right * _tran.position.x;
        flyWaypoints[2] = Vector3.up * 2 + Vector3.forward * (_tran.position.z) + Vector3.right * _tran.position.x;
        flyWaypoints[3] = Vector3.up * 6 + Vector3.forward * (_tran.position.z) + Vector3.right * _tran.position.x;
        int index = 0;
        flySeed = UnityEngine.Random.Range(0.2f, 1f);
        while (true) {
            if (mDirector.gameState != GameplayDirector.GameState.Play) {
                yield return null;
                continue;
            }
            float diffZ = Mathf.Abs(flyWaypoints[index].z - _tran.position.z);
            // Arrival is judged on z only. The next waypoint is drawn at random and may repeat,
            // with a new path bend between 0.2 and 0.8 radians.
            if (diffZ < 0.05f) {
                diffZ = Mathf.Abs(flyWaypoints[index].z - _tran.position.z);
                if (diffZ < 0.05f) {
                    index = UnityEngine.Random.Range(0, flyWaypoints.Length);
                    flySeed = UnityEngine.Random.Range(0.2f, 0.8f);
                }
            }
            movementController.FlyToTarget(flyWaypoints[index], 3f, flySeed);
            yield return null;
        }
    }
    #endregion

    #region ATTACK_FEATURE
    public void FireMeleeBullet() {
        GameObject obj = GeneralPool.Instance.FetchObjectFromPool(2);
        if (obj == null) {
            return;
        }
        obj.transform.position = _tran.position;
        MonsterBullet bullet = obj.GetComponent<MonsterBullet>();
        bullet.playerTran = mPlayerTran;
        bullet.speed = 8f;
        bullet.damage = 10;
        bullet.lifeTime = 0.35f;
        // The melee shot is a bullet from pool slot 2 with speed 8 and 0.35 s of life, and its
        // renderer is turned off so it travels unseen.
        bullet.GetComponent<Renderer>().enabled = false;
    }

    public void FireRangeGroundBullet() {
        GameObject obj = GeneralPool.Instance.FetchObjectFromPool(1);
        if (obj == null) {
            return;
        }
        obj.transform.position = _tran.position;
        MonsterBullet bullet = obj.GetComponent<MonsterBullet>();
        bullet.playerTran = mPlayerTran;
        bullet.speed = 4f;
        bullet.damage = 10;
        bullet.lifeTime = 2.5f;
    }

    /// <summary>
    /// Same as the ground shot, except that isHorizontal is set to false.
    /// </summary>
    public void FireRangeAirBullet() {
        GameObject obj = GeneralPool.Instance.FetchObjectFromPool(1);
        if (obj == null) {
            return;
        }
        obj.transform.position = _tran.position;
        MonsterBullet bullet = obj.GetComponent<MonsterBullet>();
        bullet.playerTran = mPlayerTran;
        bullet.speed = 4f;
        bullet.damage = 10;
        bullet.lifeTime = 2.5f;
        bullet.isHorizontal = false;
    }
    
    private IEnumerator CoFlyHunt() {
        while (true) {
            if (mDirector.gameState != GameplayDirector.GameState.Play) {
                yield return null;
                continue;
            }
            // Follows a point 2 units above the player at speed 1.5. The path is bent by the
            // flySeed last chosen while flying around, or by 0 if none was chosen.
            movementController.FlyToTarget(mPlayerTran.position + Vector3.up * 2.0f, 1.5f, flySeed);
            yield return null;
        }
    }
    private IEnumerator CoHunt() {
        while (true) {
            if (mDirector.gameState != GameplayDirector.GameState.Play) {
                yield return null;
                continue;
            }
            // Within 1 unit on both axes the monster stops. At equal z but outside that range, the
            // flags keep their last values.
            if (CheckIfPlayerInColliderRange()) {
                movementController.leftKey = false;
                movementController.rightKey = false;
            } else {
                if (mPlayerTran.position.z < _tran.position.z) {
                    movementController.leftKey = true;
                    movementController.rightKey = false;
                } else if (mPlayerTran.position.z > _tran.position.z) {
                    movementController.rightKey = true;
                    movementController.leftKey = false;
                }
            }
            yield return null;
        }
    }

    private IEnumerator CoFlyAttack() {
        int countDelay = 0;
        // Range(2, 4) gives 2 or 3, so a ranged shot fires on the third or fourth out-of-range
        // tick; melee ticks leave the count untouched.
        int max = UnityEngine.Random.Range(2, 4);
        while (true) {
            if (mDirector.gameState != GameplayDirector.GameState.Play) {
                yield return null;
                continue;
            }
            if (Mathf.Abs(mPlayerTran.position.z - _tran.position.z) < 3.0f) {
                FireMeleeBullet();
            } else {
                countDelay++;
                if (countDelay > max) {
                    countDelay = 0;
                    max = UnityEngine.Random.Range(2, 4);
                    FireRangeAirBullet();
                }
            }
            yield return new WaitForSeconds(1.0f);
        }
    }

    #region KNIGHT_SWORD_ATTACK

    public void DoSwordAttack() {
        StopCoroutine("CoSwordAttack");
        StartCoroutine("CoSwordAttack");
    }

    /// <summary>
    /// This restarts on every call, so a new attack cancels whatever wait remains from the last
    /// one. The melee bullet fires at once, and the two waits together equal the clip length.
    /// </summary>
    private IEnumerator CoSwordAttack() {
        // 1. start the animation clip.
        float duration = modelController.PlayAttackAnimation();
        FireMeleeBullet();
        yield return new WaitForSeconds(duration * 0.25f);
        yield return new WaitForSeconds(duration * 0.75f);
    }

    #endregion

    private IEnumerator CoAttack() {
        int countDelay = 0;
        // max is 4 to 9, so a ground shot fires after 5 to 10 one-second ticks out of reach.
        // Outside Play, the loop just sleeps for 1 s.
        int max = UnityEngine.Random.Range(4, 10);
        while (true) {
            if (mDirector.gameState != GameplayDirector.GameState.Play) {
                yield return new WaitForSeconds(1);
                continue;
            }
            if (Mathf.Abs(mPlayerTran.position.z - _tran.position.z) < 3.0f) {
                DoSwordAttack();
            } else {
                countDelay++;
                if (countDelay > max) {
                    countDelay = 0;
                    max = UnityEngine.Random.Range(4, 10);
                    FireRangeGroundBullet();
                }
            }
            yield return new WaitForSeconds(1.0f);
        }
    }

    #endregion

    
    #region SIGHT_RADIUS

    private void CalculateDiffPos() {
        // Movement runs along z, so x here holds the gap in z and y holds the gap in height.
        diffPlayerPos.x = Mathf.Abs(mPlayerTran.position.z - _tran.position.z);
        diffPlayerPos.y = Mathf.Abs(mPlayerTran.position.y - _tran.position.y);
    }

    private bool CheckIfPlayerInSight() {
        // Sight is checked as a square box, not a circle: with radius 8, a player 6 away in z and
        // 7 up is seen.
        return (diffPlayerPos.x < sightRadius && diffPlayerPos.y < sightRadius);
    }

    private bool CheckIfPlayerInColliderRange() {
        return (diffPlayerPos.x < COLLIDE_RANGE && diffPlayerPos.y < COLLIDE_RANGE);
    }
    
    #endregion
}
