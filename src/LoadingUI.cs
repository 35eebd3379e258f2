/*
 * Shows and hides a loading panel; Show brings the label in with an effect, while UpdateText
 * replaces the text at once.
 */
using UnityEngine;

public class LoadingUI : MonoBehaviour {
	public GameObject obj;
	public Jalratra_TextFXLabel labelFx;

	public void Show(string text) {
		obj.SetActive(true);
		labelFx.DisplayTextWithEffect0(text);
	}

	public void Hide() {
		obj.SetActive(false);
	}

	public void UpdateText(string text) {
		labelFx.DisplayTextImmediatly(text);
	}
}
