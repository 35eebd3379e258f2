/*
 * Plays sequences of local position, scale and rotation targets on transforms. A Task holds one
 * transform and an ordered array of TranState steps. AddTask replaces any task already driving the
 * same transform, links the steps and queues the task. Each frame the manager advances every task
 * by at most one step, drops finished tasks, and disables itself once the list is empty, so it
 * does no work while idle. Instance is set in Awake and points at the last manager to wake.
 */
using UnityEngine;
using System.Collections.Generic;
using JuicyMotionManager;

//OVERVIEW : Transform interpoltion sequence.

public class Jalratra_JuicyMotionManager : MonoBehaviour {
	
	public static Jalratra_JuicyMotionManager  Instance;
    public List<Task> taskList=new List<Task>();

    /// <summary>
    /// Only the first task on the same transform is removed; re-enabling the component lets Update
    /// run again.
    /// </summary>
    public void AddTask(Task _task)
    {
        for (int i = 0; i < taskList.Count; i++)
        {
            if (taskList [i].tran == _task.tran)
            {
                taskList.RemoveAt (i);
                break;
            }
        }

        _task.Initialize ();
        taskList.Add(_task);
        enabled = true;
    }

    void Awake () {
        Instance = this;
    }

    void UpdateTaskList()
    {
        for (int i = 0; i < taskList.Count; i++)
        {
            // Stepping i back keeps the item that slides into the removed slot from being skipped.
            if (taskList[i].Update())
            {
                taskList.RemoveAt(i);
                i--;

            }
        }
        if (taskList.Count == 0)
        {
            enabled = false;
        }

    }

	// Update is called once per frame
	void Update () 
    {
        UpdateTaskList();
	}
}

namespace JuicyMotionManager
{
    public class Task
    {
        public Transform tran;
        public TranState[] states;

        public bool isLinearInterpolate;

        public int stateIndex = -1;

        public Task (Transform _tran)
        {
            tran = _tran;
        }

        /// <summary>
        /// Must run before Update: it points each step at its task and at the step before it, which
        /// Interpolate blends from. states must already be set.
        /// </summary>
        public void Initialize()
        {
            for (int i = 0; i < states.Length; i++)
            {
                states [i].parentTask = this;
                states [i].prevState = i > 0 ? states [i - 1] : null;

            }
            stateIndex = 0;
        }

        /// <summary>
        /// Returns true once every step has finished. When a step finishes, the index moves on, but
        /// the next step only starts on the following frame.
        /// </summary>
        public bool Update()
        {
            if (stateIndex>=states.Length)
            {
                return true;
            }

            if (states[stateIndex].Interpolate())
            {
                stateIndex++;
            }

            return false;

        }
    }

    public class TranState
    {
        public Task parentTask;

        public TranState prevState;

        public float duration;
        public float timePos;
        float lerpPos;

        public Vector3 pos=Vector3.zero;
        public Vector3 scale=Vector3.one;
        public Vector3 eulerAngle=Vector3.zero;
        public TranState (Vector3 _pos, Vector3 _scale, Vector3 _eulerAngle, float _duration = 0)
        {
            pos = _pos;
            scale = _scale;
            eulerAngle = _eulerAngle;
            duration = _duration;
        }

        /// <summary>
        /// Returns true when the step is complete. The first step has no previous one, so it snaps
        /// to its values at once.
        /// </summary>
        public bool Interpolate()
        {
            if(prevState != null)
            {
                if(parentTask.isLinearInterpolate)
                {
                    // Linear mode blends from the previous step's values by the elapsed fraction:
                    // a duration of 0.5 at 0.1 s per frame gives 0, 0.2, 0.4, 0.6 and 0.8, then
                    // the snap below.
                    lerpPos = timePos / duration;
                    parentTask.tran.localPosition = Vector3.Lerp(prevState.pos, pos, lerpPos);
                    parentTask.tran.localScale = Vector3.Lerp(prevState.scale, scale, lerpPos);
                    parentTask.tran.localEulerAngles = Vector3.Lerp(prevState.eulerAngle, eulerAngle, lerpPos);  

                }
                else
                {
                    // Eased mode covers 15 × frame time of the remaining distance each frame,
                    // starting from wherever the transform is. Lerp clamps t at 1, so at 15 fps or
                    // slower it jumps straight to the target.
                    parentTask.tran.localPosition = Vector3.Lerp(parentTask.tran.localPosition, pos, Time.deltaTime * 15f );
                    parentTask.tran.localScale = Vector3.Lerp(parentTask.tran.localScale, scale, Time.deltaTime * 15f );
                    parentTask.tran.localEulerAngles = Vector3.Lerp(parentTask.tran.localEulerAngles, eulerAngle, Time.deltaTime * 15f );


                }

                timePos += Time.deltaTime;
            
                if (timePos < duration)
                {
                    return false;
                }
            }

            // Snapping at the end makes the step land exactly on its target, whatever value the
            // blend reached.
            parentTask.tran.localPosition = pos;
            parentTask.tran.localScale = scale;
            parentTask.tran.localEulerAngles = eulerAngle;
            return true;
        }




    }


}
