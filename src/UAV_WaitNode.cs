/*
 * A node with no per-frame action: it waits its duration, then runs its callback and submits the
 * next node. WaitAction submits it at once unless isSubmit is false.
 */
using UnityEngine;

public class UAV_WaitNode : UAV_Node{
	public static UAV_WaitNode WaitAction( float _duration,
					UAV_Node _nextNode = null,ActionCallback _finishCallback = null, bool isSubmit = true){
		UAV_WaitNode node = new UAV_WaitNode();
		node.Wait(_duration, _finishCallback);
		node.AddNextNode(_nextNode);
		if(isSubmit){
			node.Submit();
		}
		return node;
	}
	
	public void Wait(float _duration, ActionCallback _finishCallback = null)
	{
		duration = _duration;
		finishCallback = _finishCallback;
	}
}
