/*
 * Drives a monster's model: it eases the model between two facing angles, starts idle, custom and
 * attack animations on the Animator, and stores an emotion value. Other controllers write
 * faceDirection and myEmotion and call the play methods. A change of facing restarts the one
 * turning coroutine, and a flag keeps custom animations to one at a time.
 */
using UnityEngine;
using System.Collections;

public class MonsterModelController : MonoBehaviour {
    
    #region ENUM
    public enum Emotion {
        Meh,
        Happy,
        Angry
    }
    #endregion

    #region CONSTANT
    private const float DAMPING = 5f;
    private const float TURNFACE_DURATION = 0.5f;
    private const float FACE_OFFSET_ANGLE = 60f;
    #endregion
    
    #region GENERAL_VARIABLES
    public Transform _tran;
    public Animator _animator;
    private float turnFaceTimePos;
    public AnimationClip Attackclip;
    private bool isPlayingCustomAnim;
    #endregion

    #region MY_EMOTION
    private Emotion mEmotion;

    public Emotion myEmotion {
        get {
            return mEmotion;
        }
        set {
            mEmotion = value;
            Color color = Color.white;
            if (mEmotion == Emotion.Meh) {
                color = Color.cyan;
            } else if (mEmotion == Emotion.Happy) {
                color = Color.green;
            } else if (mEmotion == Emotion.Angry) {
                color = Color.red;
            }
            color.a = 0.75f;
        }
    }
    #endregion
    
    #region FACE_DIRECTION
    /// <summary>
    /// Last applied facing. Writes equal to it return early, so the matching true values set in
    /// Awake start no turn.
    /// </summary>
    private bool cacheFaceDirection = true;
    private bool mFaceDirection = true;

    public bool faceDirection {
        get {
            return mFaceDirection;
        }
        set {
            if (value == cacheFaceDirection) {
                return;
            }
            mFaceDirection = value;
            // Stopping by name first lets a new direction replace a turn that is still in
            // progress.
            StopCoroutine("CoTurnFaceImmediately");
            StartCoroutine("CoTurnFaceImmediately");
            cacheFaceDirection = value;
        }
    }
    #endregion

    private Vector3 initScale = Vector3.zero;
    private Quaternion targetQuaternion = Quaternion.identity;
    
    #region AWAKE_START

    private void Awake() {
        initScale = _tran.localScale;
        cacheFaceDirection = true;
        faceDirection = true;
        myEmotion = Emotion.Meh;
        InitAnimOffset();
    }

    private void InitAnimOffset() {
        if (_animator != null) {
            // Starts Idle at a random normalized time between 0 and 1, so instances begin the loop
            // at different points.
            _animator.Play("Idle", 0, UnityEngine.Random.Range(0f, 1f));
        }
    }

    #endregion

    private IEnumerator CoTurnFaceImmediately() {
        // True gives a 60 degree yaw about the up axis, and false gives 120.
        targetQuaternion = Quaternion.Euler(Vector3.up * (faceDirection ? FACE_OFFSET_ANGLE : 120));
        turnFaceTimePos = 0f;
        while (turnFaceTimePos < TURNFACE_DURATION) {
            turnFaceTimePos += Time.deltaTime;
            // Each frame covers DAMPING × deltaTime of the remaining angle, about 0.083 at 60 fps;
            // after 0.5 s the rotation snaps to the target.
            _tran.localRotation = Quaternion.Lerp(_tran.localRotation, targetQuaternion, DAMPING*Time.deltaTime);
            yield return null;
        }
        _tran.localRotation = targetQuaternion;
    }


    #region CUSTOM_ANIMATION
    public void PlayCustomAnimation(int animId, float duration) {
        if (isPlayingCustomAnim) {
            return;
        }
        StartCoroutine(CoPlayCustomAnim(animId, duration));
    }

    private IEnumerator CoPlayCustomAnim(int animId, float duration) {
        // Calls that arrive while this flag is set are dropped; it clears only after actionId goes
        // back to -1.
        isPlayingCustomAnim = true;
        _animator.SetInteger("actionId", animId);
        yield return new WaitForSeconds(duration);
        _animator.SetInteger("actionId", -1);
        isPlayingCustomAnim = false;
    }
    #endregion

    #region ATTACK_ANIMATION
    private string[] attackClipNames = { "Atk00", "Atk01" };

    public float PlayAttackAnimation() {
        // Random.Range on ints excludes the upper bound, so Atk00 or Atk01 is picked evenly; the
        // returned length is always Attackclip's.
        string clipName = attackClipNames[UnityEngine.Random.Range(0, attackClipNames.Length)];
        _animator.Play(clipName, 0, 0);
        return Attackclip.length;
    }

    public void PlayIdleAnimation() {
        _animator.Play("Idle", 0, 1);
    }
    #endregion
}
