/*
 * Moves a transform's local position between two points over the node's duration, shaped by an
 * easing function in UAV_Manager's (t, b, c, d) form, linear by default. The start position is
 * applied when the node is built. Each frame the easing maps elapsed time to a fraction from 0 to
 * 1, which Vector3.Lerp uses to place the transform.
 */
using UnityEngine;

public class UAV_MovementNode : UAV_Node
{
	public delegate float EquationDelegate(float t, float b, float c, float d);
	
	#region Data Member
	public EquationDelegate equationDelegate;
	public	Transform tran;
	#endregion
	
	#region Class Constructor
	public UAV_MovementNode (Transform _tran)
	{
		tran = _tran;
	}
	#endregion
	
	#region Route Methods
	public static UAV_MovementNode MoveAction( Transform _tran, Vector3 fromPos, Vector3 toPos, float _duration, 
					float delay, EquationDelegate _equationDelegate = null,bool isSubmit = false, 
					UAV_Node _nextNode = null, ActionCallback _finishCallback = null){
		
		UAV_MovementNode node = new UAV_MovementNode(_tran);
		node.MoveTo(fromPos, toPos, _duration, 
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
	
	public void MoveTo(Vector3 fromPos, Vector3 toPos, float _duration, EquationDelegate _equationDelegate, 
						ActionCallback _finishCallback = null){
			
		duration = _duration;
		equationDelegate = _equationDelegate;
		tran.localPosition = fromPos;
		actionUpdate = ()=>{ 
			// Vector3.Lerp clamps the fraction, so ElasticEaseOut's overshoot above 1 is flattened
			// at the target; with CubicEaseOut, halfway through the time the position is 87.5% of
			// the way.
			tran.localPosition = Vector3.Lerp(fromPos, toPos, equationDelegate(timepos, 0, 1f, duration));
		};
		finishCallback = _finishCallback;
	}
	#endregion
}
