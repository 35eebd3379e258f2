/*
 * A timed step run by UAV_Manager. Submit sets timepos to minus the delay and queues the node.
 * Each Update adds the frame time and calls actionUpdate once timepos is non-negative. When
 * timepos reaches duration, End applies the final value, submits the next node, runs
 * finishCallback and clears the manager, so the node reads as expired. Stop clears the manager
 * without the final value or any callbacks.
 */
using UnityEngine;

public class UAV_Node
{
    public delegate void ActionCallback();

    private UAV_Manager manager;
    public float duration = 1f;
    public float timepos;
    public UAV_Node prevNode;
    public UAV_Node nextNode;
    public ActionCallback finishCallback;
    public ActionCallback actionUpdate;

    public void SetManager(UAV_Manager _manager)
    {
        manager = _manager;
    }

    public bool isExpired
    {
        get { return manager == null; }
    }

	public virtual void ActionUpdate(){
        // While the delay runs, timepos is negative and nothing is applied; Submit(0.5) holds for
        // half a second.
        if(timepos < 0f){
            return;
        }
        if(actionUpdate != null){
            actionUpdate();
        }
	}

	#region Actions
	public void AddNextNode(UAV_Node node)
	{
        if(node == null) return;

		nextNode = node;
		// The back-link is the only place prevNode is set.
		nextNode.prevNode = this;
	}

	public void Submit(float delay = 0f)
	{
		timepos = -delay;
		UAV_Manager.Instance.SubmitNode(this);
	}
	
	public void ForceEnd()
	{
		End();
	}
	
	public void Stop()
	{
		timepos = duration;
		manager = null;
	}
	
	void End()
	{
		// Clamping to duration makes the last applied value land exactly on the target even when
		// the frame overshoots.
		timepos = duration;
		ActionUpdate();
		if(nextNode != null)
		{
			manager.SubmitNode(nextNode);
		}
		
		if(finishCallback != null)
		{
			finishCallback();
		}
		
		// Cleared last because the submission of nextNode above goes through manager.
		manager = null;
	}
	#endregion
	
	#region Callback
	public bool Update()
    {
        timepos += Time.deltaTime;

		if(timepos >= duration)
        {
			End();
			return true;
        }

		ActionUpdate();
		return false;
	}
	#endregion
}
