/*
 * Adds a set of images to InfoPanel and activates only the one at the given index. An index
 * outside the array hides them all.
 */
using UnityEngine;

public class InfoPanelWithImage : InfoPanel {
	public GameObject[] imageObjs;
	public void SetImage(int index){
		for (int ind = 0; ind < imageObjs.Length; ind ++)
			imageObjs [ind].SetActive (ind == index);
	}
}
