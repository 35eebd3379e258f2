/*
 * Shows a singleton loading overlay with a randomly chosen banner texture; pressing its button
 * opens the link at the same index. Display shows it for a set number of seconds, runs the
 * callback, then hides it. Awake seeds index 0 with the scene texture and the default link, so the
 * texture and link lists must grow in step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadingPanel : MonoBehaviour {
	private const string defaultURL = "https://promo.example/game-page";
	public static LoadingPanel instance;
	
	public delegate void ActionCallback();
	public ActionCallback finishDisplayCallback;
	
	public GameObject imageObj;
	public UITexture imageView;
	public Jalratra_NGUIButton button;
	public UIRoot uiRoot;

	int adsCurIndex = -1;
	List<string> imageURLList = new List<string>();
	List<string> linkURLList = new List<string>();
	List<Texture> imageTexList = new List<Texture>();
	/// <summary>
	/// Random.Range with ints excludes the upper bound, so the index is 0 to Count-1. That index is
	/// also used to read linkURLList.
	/// </summary>
	void RandomADSIndex(){
		adsCurIndex = Random.Range (0, imageTexList.Count);
		imageView.mainTexture = imageTexList [adsCurIndex];		
	}

	public void AddImageURL(string _url){
		imageURLList.Add (_url);
	}

	public void AddLinkURL(string _url){
		linkURLList.Add (_url);
	}

	public void AddImageTex(Texture tex){
		imageTexList.Add (tex);
	}

	public void Display(float duration, ActionCallback callback = null){
		RandomADSIndex ();
		finishDisplayCallback = callback;
		StopAllCoroutines ();
		StartCoroutine (CoDisplay (duration));
	}
	
	public void Show(){
		RandomADSIndex ();
		StopAllCoroutines ();
		imageObj.SetActive (true);
	}
	
	public void Hide(){
		StopAllCoroutines ();
		imageObj.SetActive (false);
	}
	
	/// <summary>
	/// The callback runs before the overlay is hidden. A Hide or another Display before the wait
	/// ends cancels both.
	/// </summary>
	IEnumerator CoDisplay(float duration){
		imageObj.SetActive (true);
		yield return new WaitForSeconds (duration);
		if (finishDisplayCallback != null) {
			finishDisplayCallback();
			finishDisplayCallback = null;
		}
		
		imageObj.SetActive (false);
	}

	/// <summary>
	/// This sets the width to the UI-root width for the screen aspect and keeps the image's own
	/// aspect. For example, at 1920x1080 with manualHeight 720 the width is 1280, and a 1024x512
	/// image becomes 1280x640.
	/// </summary>
	void StretchImage(){
		int screenManualHeight = uiRoot.manualHeight;
		int screenManualWidth = Mathf.RoundToInt((float)Screen.width / Screen.height* screenManualHeight);

		float ratio = (float)imageView.height / imageView.width;

		imageView.width = screenManualWidth;
		imageView.height = Mathf.RoundToInt(screenManualWidth * ratio);
	}
	
	/// <summary>
	/// The order matters: the lists must hold the scene texture before RandomADSIndex reads them.
	/// </summary>
	void Awake(){
		instance = this;
		Hide ();
		StretchImage ();
		imageTexList.Add (imageView.mainTexture);
		linkURLList.Add (defaultURL);
		RandomADSIndex ();
		button.mouseDownDelegate = () => {
			Application.OpenURL (linkURLList [adsCurIndex]);
		};
	}
}
