/*
 * Shows and hides a singleton status message overlay, and starts hidden.
 */
using UnityEngine;
public class NetworkPanel : MonoBehaviour {
	public static NetworkPanel instance;
	public GameObject obj;
	public UILabel label;
	public void Show(string text){
		label.text = text;
		obj.SetActive (true);
	}
	
	public void Hide(){
		obj.SetActive (false);
	}

	void Awake(){
		instance = this;
		Hide ();
	}
}
