/*
 * Drives timed nodes once per frame. SubmitNode queues a node and enables the manager. Update
 * advances every active node, drops expired or finished ones, moves queued nodes in, and disables
 * itself once none remain. Side lists let nodes submit or expire others during the loop. The
 * static easing functions take (t, b, c, d): elapsed time, start value, total change and duration.
 */
using UnityEngine;
using System.Collections.Generic;

public class UAV_Manager : Jalratra_ModuleMono<UAV_Manager>
{

	#region Data
	List<UAV_Node> nodeList;
	List<UAV_Node> nodeToRemoveList;
	List<UAV_Node> nodeToAddList;
	#endregion
	
	#region Include Shared Instance
	public static UAV_Manager Instance {
		get{
			
			if (resourcesPath == null) 
			{
				resourcesPath = "UAV_Manager Module";
			}
			
			return InternalCallInstance;
		}
	}
	#endregion
	
	#region Abstract Methods
	
	#region Initialize & Linkage
	protected override void Initialize ()
	{
		nodeList = new List<UAV_Node>();
		nodeToRemoveList = new List<UAV_Node>();
		nodeToAddList = new List<UAV_Node>();

	}
	
	protected override void Linkage ()
	{
		
	}
	#endregion
	
	public override void Setup ()
	{
		
	}
	
	public override void Reset ()
	{
		nodeList.Clear ();
	}
	
	protected override void WindowOnGUI ()
	{
	}
	#endregion
	
	#region Exclusive Methods
	public static float MathLinear(float t, float b, float c, float d)
	{
		// Example: t 0.5, b 0, c 1, d 1 gives 0.5.
		return c * t / d + b;
	}
	
	public static float MathEaseInQuad(float t, float b, float c, float d)
	{
		t /= d;
		// t 0.5 of d 1 gives 0.25 c, a slow start.
		return c*t*t + b;
	}
	
	public static float MathEaseOutQuad(float t, float b, float c, float d){
		t /= d;
		// t 0.5 of d 1 gives 0.75 c, a fast start that slows toward the end.
		return -c * t*(t-2) + b;
	}
	
	public static float BounceEaseOut(float t, float b, float c, float d) {
		// Four parabolic arcs split at 1, 2 and 2.5 over 2.75 of normalized time; 7.5625 is 2.75
		// squared, so the first arc reaches c at t = 1/2.75, and each later arc dips to 0.75,
		// 0.9375 or 0.984375 of c before returning to c.
		if ((t/=d) < (1/2.75f)) {
			return c*(7.5625f*t*t) + b;
		} else if (t < (2/2.75f)) {
			return c*(7.5625f*(t-=(1.5f/2.75f))*t + .75f) + b;
		} else if (t < (2.5f/2.75f)) {
			return c*(7.5625f*(t-=(2.25f/2.75f))*t + .9375f) + b;
		} else {
			return c*(7.5625f*(t-=(2.625f/2.75f))*t + .984375f) + b;
		}
	}
	
	public static float CubicEaseOut(float t, float b, float c, float d) {
		// Shifts normalized time into -1..0; t 0.5 of d 1 gives c × (1 - 0.125) = 0.875 c.
		return c*((t=t/d-1)*t*t + 1) + b;
	}
	
	public static float CubicEaseIn (float t, float b, float c, float d) {
		// t 0.5 of d 1 gives 0.125 c.
		return c*(t/=d)*t*t + b;
	}
	
	public static float CubicEaseInOut(float t, float b, float c, float d) {
		// Time is counted in half-durations: the first half eases in to c/2 and the second eases
		// out to c; t = d/4 gives c/16.
		if ((t/=d/2) < 1) {
			return c/2*t*t*t + b;
		}
		return c/2*((t-=2)*t*t + 2) + b;
	}
	
	public static float ElasticEaseOut(float t, float b, float c, float d) {
		// At exactly the end, returns b + c; at t 0 the sine term is -1, so the curve starts at b,
		// then overshoots and settles around b + c with a period of 0.3 d.
		if ((t/=d)==1f) {
			return b+c;
		}
		
		float p=d*.3f;
		float s=p/4;
		return (c*Mathf.Pow(2,-10*t) * Mathf.Sin( (t*d-s)*(2*Mathf.PI)/p ) + c + b);
	}
	
	public static float QuintEaseOut(float t, float b, float c, float d) {
		// t 0.5 of d 1 gives c × (1 - 1/32), about 0.97 c.
		return c*((t=t/d-1)*t*t*t*t + 1) + b;
	}
	#endregion
	
	#region Public Methods
	public void SubmitNode(UAV_Node node)
	{
		// Only the active list is checked, so submitting a node twice before the next Update
		// queues it twice.
		if(nodeList.Contains(node)){
			return;
		}
		if(nodeList.Count == 0){
			// Turns Update back on after it switched itself off with an empty list.
			enabled = true;
		}
		// Setting the manager clears isExpired, so a node that was stopped or ended can be
		// submitted again.
		node.SetManager(this);
		nodeToAddList.Add(node);
	}
	
	public void ExpireNode(UAV_Node node)
	{
		// Removal happens in the next Update pass; the node's manager is left set.
		nodeToRemoveList.Add(node);
	}
	#endregion

	#region Callback

	void Update () {
		// Nodes queued during this loop, including those submitted by a node that ends here, get
		// their first tick in the next frame.
		for(int a = 0; a < nodeList.Count; a++){
			//kill node if node is expired
			if(nodeList[a].isExpired){
				// Nodes that were stopped or ended elsewhere are removed without another tick.
				nodeToRemoveList.Add(nodeList[a]);
				continue;
			}
			
			//naturally expired
			if(nodeList[a].Update()){
				nodeToRemoveList.Add(nodeList[a]);
			}
		}
		//remove expired node
		for(int a = 0; a < nodeToRemoveList.Count; a++){
			nodeList.Remove(nodeToRemoveList[a]);
		}
		nodeToRemoveList.Clear();
		
		//add new node
		for(int a = 0; a < nodeToAddList.Count; a++){
			nodeList.Add(nodeToAddList[a]);
		}
		nodeToAddList.Clear();
		
		// Nodes queued during this frame keep the manager enabled.
		if(nodeList.Count == 0){
			enabled = false;
		}
	}
	#endregion
}
