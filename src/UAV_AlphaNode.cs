/*
 * Fades an NGUI widget's alpha linearly over the node's duration; the start alpha is applied as
 * soon as the node is built, not when it starts running.
 */
using UnityEngine;

public class UAV_AlphaNode : UAV_Node
{
    public  UIWidget widget;
	public UAV_AlphaNode (UIWidget _widget)
	{
		widget = _widget;
	}
	
	#region Route Methods
	public static UAV_AlphaNode AlphaAction( UIWidget _widget, float fromAlpha, float toAlpha, float _duration, 
					float delay, bool isSubmit = false, 
					UAV_Node _nextNode = null, ActionCallback _finishCallback = null)
	{
		UAV_AlphaNode node = new UAV_AlphaNode(_widget);
		node.AlphaTo(fromAlpha, toAlpha, _duration, _finishCallback);
		if(isSubmit)
		{
			// Unlike WaitAction, submission is off by default, so the caller has to submit this
			// node or chain it after another.
			node.Submit(delay);
		}
		node.AddNextNode(_nextNode);
	
		return node;
	}
	
	public void AlphaTo(float fromAlpha, float toAlpha, float _duration, ActionCallback _finishCallback = null)
	{
		duration = _duration;
		widget.alpha = fromAlpha;
		// With timepos 0.5 of duration 2 from alpha 1 to 0, the widget is at 0.75.
		actionUpdate = ()=>{ widget.alpha = Mathf.Lerp(fromAlpha, toAlpha, timepos / duration); };
		finishCallback = _finishCallback;
	}
	#endregion
}
