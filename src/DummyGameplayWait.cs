/*
 * Acts as a loading step: after one second it counts the label from 0 to 100 percent over one
 * second, waits half a second, then sets initialized so the preload check can pass it.
 */
using UnityEngine;
using System.Collections;

public class DummyGameplayWait : AdventureModeUpdate {
	public TextMesh loadingLabel;

	void Start () {	
		StartCoroutine(CoWait());
	}

	IEnumerator CoWait() {
		yield return new WaitForSeconds(1f);
		float timePos = 0f;
		while(timePos < 1f) {
			loadingLabel.text = "Loading..." + (timePos * 100f).ToString("n2") + "%";
			timePos += Time.deltaTime;
			yield return null;
		}
		loadingLabel.text = "Loading...100.00%";
		yield return new WaitForSeconds(0.5f);
		initialized = true;
	}

}
