/*
 * Debug GUI that downloads an image from url with WWW when its button is pressed and shows it on a
 * UITexture at its pixel size. The previously loaded texture is destroyed first. The button is not
 * drawn while a load runs, so only one download runs at a time.
 */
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
		if (tex != null) Destroy(tex);
		tex = www.texture;
		www.Dispose();
		uiTexture.mainTexture = tex;
		uiTexture.MakePixelPerfect();
		isLoading = false;
	}
	
}
