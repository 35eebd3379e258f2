/*
 * Swings a transform's local rotation back and forth between two reference transforms, taking one
 * duration per leg. An RFC_State controls the loop: any change to it stops the coroutine, and a
 * change to 1 or true restarts it from the beginning. Start turns it on when playOnAwake is set.
 */
using UnityEngine;

public class RotateBackAndForth : MonoBehaviour
{
    public Transform tran;
    public Transform back;
    public Transform forth;
    public float duration = 1f;
    public bool playOnAwake;
    public RFC_State isAnimate;

    private float timepos;
    private bool direction;

	private System.Collections.IEnumerator CoLoopBackAndForth()
    {
        timepos = 0f;
        direction = false;
        while (true)
        {
            if (direction)
            {
                tran.localRotation = Quaternion.Lerp(
                        back.localRotation, forth.localRotation, timepos / duration);
            }
            else
            {
                // The first leg, with direction false, runs from forth to back.
                tran.localRotation = Quaternion.Lerp(
                        forth.localRotation, back.localRotation, timepos / duration);
            }

            timepos += Time.deltaTime;
            // Overshoot is dropped at each turn (with duration 1, timepos 1.02 restarts at 0), so
            // a leg can end just short of its final pose.
            if (timepos > duration)
            {
                timepos = 0f;
                direction = !direction;
            }

            yield return null;
        }
    }

    void Awake()
    {
        isAnimate = new RFC_State(
            (oldState, newState) => {
                StopCoroutine("CoLoopBackAndForth");
                if (newState == 1)
                {
                    StartCoroutine("CoLoopBackAndForth");
                }
            }
        );
        // Moves the state from its default of -1 to 0, so the later switch to true counts as a
        // change and fires the callback.
        isAnimate.stateBool = false;
    }

    // Use this for initialization
    void Start()
    {
        if (playOnAwake)
        {
            isAnimate.stateBool = true;
        }
    }


}
