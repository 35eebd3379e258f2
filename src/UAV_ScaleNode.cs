/*
 * Scales a transform's local scale between two sizes over the node's duration, shaped by an easing
 * function in UAV_Manager's (t, b, c, d) form, linear by default. The start scale is applied when
 * the node is built. Each frame the easing turns elapsed time into a 0 to 1 fraction for
 * Vector3.Lerp.
 */
using UnityEngine;

public class UAV_ScaleNode : UAV_Node
{
	public delegate float EquationDelegate(float t, float b, float c, float d);
	
	#region Data Member
	public EquationDelegate equationDelegate;
	public	Transform tran;
	#endregion
	
	#region Class Constructor
	public UAV_ScaleNode (Transform _tran)
	{
		tran = _tran;
	}
	#endregion
	
	#region Route Methods
	public static UAV_ScaleNode ScaleAction( Transform _tran, Vector3 fromScale, Vector3 toScale, float _duration, 
					float delay,  EquationDelegate _equationDelegate = null,bool isSubmit = false, 
					UAV_Node _nextNode = null, ActionCallback _finishCallback = null){
		
		UAV_ScaleNode node = new UAV_ScaleNode(_tran);
		node.ScaleTo(fromScale, toScale, 
					 _duration, 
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
	
	public void ScaleTo(Vector3 fromScale, Vector3 toScale, float _duration, EquationDelegate _equationDelegate, 
						ActionCallback _finishCallback = null){
			
		duration = _duration;
		equationDelegate = _equationDelegate;
		tran.localScale = fromScale;
		actionUpdate = ()=>{ 
			// The fraction is clamped by Vector3.Lerp; with BounceEaseOut the scale reaches full
			// size at time 1/2.75, then dips to 75% of the way and returns.
			tran.localScale = Vector3.Lerp(fromScale, toScale, equationDelegate(timepos, 0, 1f, duration));
		};
		finishCallback = _finishCallback;
	}
	#endregion
}
