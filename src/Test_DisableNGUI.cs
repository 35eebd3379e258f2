/*
 * Each frame, enables the NGUI camera only while the director's chapter is not GAMEPLAY.
 */
using UnityEngine;

public class Test_DisableNGUI : MonoBehaviour {

	public Camera nguiCam;
	public MasterDirector masterDirector;

	void Start () {
	
	}
	
	void Update () {
		nguiCam.enabled = (masterDirector.chapter != MasterDirector.Chapter.GAMEPLAY);
	}
}
