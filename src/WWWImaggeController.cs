using UnityEngine;
using System.Collections;

public class WWWImaggeController : MonoBehaviour {

	public UITexture uiTexture;
	public string url = string.Empty;
	
	Texture2D tex;
	bool isLoading;
	
	void OnGUI(){
		if(isLoading){
			GUILayout.Label("Loading...");
		}else if(GUILayout.Button("Load")){
			StartCoroutine(CoLoad());
		}
	}
	
	IEnumerator CoLoad(){
		isLoading = true;
		WWW www = new WWW(url);
		yield return www;
		uiTexture.mainTexture = www.texture;
		uiTexture.MakePixelPerfect();
		isLoading = false;
	}
	
}
