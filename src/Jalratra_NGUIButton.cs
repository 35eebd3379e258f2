/*
 * Turns NGUI click and hover messages into calls to optional delegates that other code assigns.
 */
using UnityEngine;

//Attached to buttons to send Message to the Control object
public class Jalratra_NGUIButton : MonoBehaviour {

    public delegate void EventDelegate();

    public EventDelegate mouseDownDelegate;
    public EventDelegate mouseOverDelegate;
  
	// Use this for initialization
	void Start () 
    {
       
	}
	
  
    void OnClick()
    {
        // Clicks are ignored while the component is disabled; hovers are passed on either way.
        if (enabled == false)
        {
            return;
        }
        if (mouseDownDelegate != null)
        {
            mouseDownDelegate();
        }
    }

    void OnHover()
    {
        if (mouseOverDelegate != null)
        {
            mouseOverDelegate();
        }
    }

    
}
