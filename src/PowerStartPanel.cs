/*
 * Slides panel trans[0] between trans[1], its hidden position, and trans[2], its shown one. Show
 * jumps to hidden and eases in over 0.5 s, Hide eases out from wherever it is and deactivates at
 * the end, and HideImmediate snaps and deactivates. Each first stops the tween held in cacheNode.
 */
using UnityEngine;

public class PowerStartPanel : MonoBehaviour {

	//-------------------------------------------------------------------
	// public members

	public Transform[] trans;
	public Jalratra_NGUIButton button;


	//-------------------------------------------------------------------
	// privates

	UAV_MovementNode cacheNode;

	//-------------------------------------------------------------------
	// methods

	public void Show()
	{
		trans[0].gameObject.SetActive( true );
		if( cacheNode != null )
		{
			cacheNode.Stop();
		}
		
		// Starting from trans[1] makes the panel always enter from hidden, even if already shown.
		cacheNode =
			UAV_MovementNode.MoveAction ( trans[0], trans[1].localPosition, trans[2].localPosition, 0.5f, 0f, UAV_Manager.CubicEaseOut, true );
	}

	public void Hide()
	{
		// Activated so the slide-out is visible; the completion callback deactivates it.
		trans[0].gameObject.SetActive( true );
		if( cacheNode != null )
		{
			cacheNode.Stop();
		}
		
		cacheNode =
			UAV_MovementNode.MoveAction ( trans[0], trans[0].localPosition, trans[1].localPosition, 0.5f, 0f, UAV_Manager.CubicEaseOut,
			                             true, null, ()=>
			                             {
				trans[0].gameObject.SetActive( false );
			});
	}

	public void HideImmediate()
	{
		if( cacheNode != null )
		{
			cacheNode.Stop();
		}
		
		// Placed at the hidden spot so the next Show starts consistently.
		trans[0].localPosition = trans[1].localPosition;
		trans[0].gameObject.SetActive( false );
	}

	void Awake()
	{
		HideImmediate();
	}
}
