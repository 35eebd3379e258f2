/*
 * Forwards Unity's mouse down, over and up events on this object's collider to optional delegates;
 * an unassigned delegate is skipped.
 */
using UnityEngine;

public class SimpleButton : MonoBehaviour {

	public delegate void EventDelegate();

	public EventDelegate mouseDownDelegate;
	public EventDelegate mouseOverDelegate;
	public EventDelegate mouseUpDelegate;

	void OnMouseDown(){
		if(mouseDownDelegate != null)
			mouseDownDelegate.Invoke();
	}
	/// <summary>
	/// Unity calls this every frame the pointer stays over the collider, so this delegate fires
	/// repeatedly.
	/// </summary>
	void OnMouseOver(){
		if(mouseOverDelegate != null)
			mouseOverDelegate.Invoke();
	}
	void OnMouseUp(){
		if(mouseUpDelegate != null)
			mouseUpDelegate.Invoke();
	}
}
