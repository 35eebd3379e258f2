/*
 * Runs a full-screen black fade as a singleton. Display fades to black over about one second, runs
 * the callback at full black, then fades back out. DisplayFromBlack starts at full black and only
 * fades out. Each start stops the running fade, and Show and Hide also stop it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class FadingPanel : MonoBehaviour {
	public static FadingPanel instance;
	
	public delegate void ActionCallback();
	/// <summary>
	/// This is cleared after it runs, so each callback fires at most once. A Show or Hide during a
	/// fade drops it unrun.
	/// </summary>
	public ActionCallback finishDisplayCallback;

	public GameObject imageObj;
	public UIWidget imageView;
	
	public void Display(ActionCallback callback = null){
		finishDisplayCallback = callback;
		StopAllCoroutines ();
		StartCoroutine (CoDisplay ());
	}
	
	public void DisplayFromBlack(ActionCallback callback = null){
		finishDisplayCallback = callback;
		StopAllCoroutines ();
		StartCoroutine (CoDisplayFromBlack ());
	}

	public void Show(){
		StopAllCoroutines ();
		imageObj.SetActive (true);
	}
	
	public void Hide(){
		StopAllCoroutines ();
		imageObj.SetActive (false);
	}
	
	/// <summary>
	/// The callback runs at once while the screen is fully black, then alpha falls from 1 to 0 as
	/// deltaTime builds up to one second.
	/// </summary>
	IEnumerator CoDisplayFromBlack(){
		imageObj.SetActive (true);
		Color col = Color.black;
		col.a = 0;
		
		float timepos = 0;
	
		col.a = 1;
		imageView.color = col;
		timepos = 0;
		if (finishDisplayCallback != null) {
			finishDisplayCallback();
			finishDisplayCallback = null;
		}
		
		while (timepos < 1) {
			col.a = 1- timepos;
			imageView.color = col;
			timepos += Time.deltaTime;
			yield return null;
		}
		col.a = 0;
		imageView.color = col;
		imageObj.SetActive (false);
	}
	
	/// <summary>
	/// Alpha rises with elapsed time, for example 0.5 after half a second. The callback runs only
	/// once the screen is fully black.
	/// </summary>
	IEnumerator CoDisplay(){
		imageObj.SetActive (true);
		Color col = Color.black;
		col.a = 0;
		
		float timepos = 0;
		while (timepos < 1) {
			col.a = timepos;
			imageView.color = col;
			timepos += Time.deltaTime;
			yield return null;
		}
		
		col.a = 1;
		imageView.color = col;
		timepos = 0;
		if (finishDisplayCallback != null) {
			finishDisplayCallback();
			finishDisplayCallback = null;
		}
		
		while (timepos < 1) {
			col.a = 1- timepos;
			imageView.color = col;
			timepos += Time.deltaTime;
			yield return null;
		}
		col.a = 0;
		imageView.color = col;
		imageObj.SetActive (false);
	}

	/// <summary>
	/// This registers the singleton and starts hidden, so Display must be called after Awake.
	/// </summary>
	void Awake(){
		instance = this;
		Hide ();
	}
}
