/*
 * Base for editor actions: ticking apply in the Inspector makes Update run Execute once and clear
 * the flag, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ExecuteInEditModeBase : MonoBehaviour {
    //Execution in Editor!! Click Apply button to execute.

    public bool apply;

    public virtual void Execute()
    {

    }

	// Update is called once per frame
	void Update () 
    {
	    if (apply)
	    {
	        Execute();
            apply = false;
	    }
	}
}
