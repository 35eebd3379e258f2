/*
 * Rotates a transform by interpolating its local Euler angles over the node's duration, shaped by
 * an easing function in UAV_Manager's (t, b, c, d) form, linear by default. The start angles are
 * applied when the node is built. Because each axis is interpolated on its own, going from 350 to
 * 10 degrees turns 340 degrees the long way rather than 20.
 */
using UnityEngine;

public class UAV_EulerNode : UAV_Node
{
	public delegate float EquationDelegate(float t, float b, float c, float d);
	
	#region Data Member
	public EquationDelegate equationDelegate;
	public	Transform tran;
	#endregion
	
	#region Class Constructor
	public UAV_EulerNode (Transform _tran)
	{
		tran = _tran;
	}
	#endregion
	
	#region Route Methods
	public static UAV_EulerNode RotateAction( Transform _tran, Vector3 fromEuler, Vector3 toEuler, float _duration, 
					float delay, EquationDelegate _equationDelegate = null,bool isSubmit = false, 
					UAV_Node _nextNode = null, ActionCallback _finishCallback = null){
		
		UAV_EulerNode node = new UAV_EulerNode(_tran);
		node.RotateTo(fromEuler, toEuler, _duration, 
						(_equationDelegate == null) ? 
							new EquationDelegate(UAV_Manager.MathLinear) : 
							_equationDelegate, 
					_finishCallback);
		if(isSubmit){
			node.Submit(delay);
		}
		// Linking after submission is fine because nextNode is read only when the node ends.
		node.AddNextNode(_nextNode);
		return node;
	}
	
	public void RotateTo(Vector3 fromEuler, Vector3 toEuler, float _duration, EquationDelegate _equationDelegate,
						ActionCallback _finishCallback = null){
			
		duration = _duration;
		equationDelegate = _equationDelegate;
		tran.localEulerAngles = fromEuler;
		actionUpdate = ()=>{ 
			// Example: from (0,0,0) to (0,90,0) with linear easing halfway through sets (0,45,0);
			// the fraction is clamped to 0..1 by Vector3.Lerp.
			tran.localEulerAngles = Vector3.Lerp(fromEuler, toEuler, equationDelegate(timepos, 0, 1f, duration));
		};
		finishCallback = _finishCallback;
	}
	#endregion
}
