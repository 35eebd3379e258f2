/*
 * Rotates a transform's local rotation between two quaternions over the node's duration, shaped by
 * an easing function in UAV_Manager's (t, b, c, d) form, linear by default. The start rotation is
 * applied when the node is built. Quaternion interpolation takes the shorter arc, so turning from
 * 350 to 10 degrees about one axis covers 20 degrees, unlike the Euler node.
 */
using UnityEngine;

public class UAV_QuaternionNode : UAV_Node
{
	public delegate float EquationDelegate(float t, float b, float c, float d);
	
	#region Data Member
	public EquationDelegate equationDelegate;
	public	Transform tran;
	#endregion
	
	#region Class Constructor
	public UAV_QuaternionNode (Transform _tran)
	{
		tran = _tran;
	}
	#endregion
	
	#region Route Methods
	public static UAV_QuaternionNode RotateAction( Transform _tran, Quaternion fromQuaternion, Quaternion toQuaternion, float _duration, 
					float delay,  EquationDelegate _equationDelegate = null,bool isSubmit = false, 
					UAV_Node _nextNode = null, ActionCallback _finishCallback = null){
		
		UAV_QuaternionNode node = new UAV_QuaternionNode(_tran);
		node.RotateTo(fromQuaternion, toQuaternion, _duration, 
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
	
	public void RotateTo(Quaternion fromQuaternion, Quaternion toQuaternion, float _duration, EquationDelegate _equationDelegate,
						ActionCallback _finishCallback = null){
			
		duration = _duration;
		equationDelegate = _equationDelegate;
		tran.localRotation = fromQuaternion;
		actionUpdate = ()=>{ 
			// Quaternion.Lerp clamps the fraction and normalizes the result, so its angular speed
			// is not perfectly even; across a 90 degree turn the halfway frame lands at 45
			// degrees.
			tran.localRotation = Quaternion.Lerp(fromQuaternion, toQuaternion, equationDelegate(timepos, 0, 1f, duration));
		};
		finishCallback = _finishCallback;
	}
	#endregion
}
