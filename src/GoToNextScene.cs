/*
 * Loads the scene after the current one in build order as soon as this object starts.
 */
using UnityEngine;

public class GoToNextScene : MonoBehaviour {

    //Just go to the next scene by adding 1 to the current scene index to go to the next scene.
    //trigger this script when you want to go to the next scene.

	// Use this for initialization
	void Start () 
    {
        Application.LoadLevel(Application.loadedLevel + 1);

    }
	
	
}
