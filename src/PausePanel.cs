/*
 * Runs the pause control. The pause button opens the menu and freezes time with a timeScale of 0.
 * Resume hides the menu and sets timeScale back to 1. Back-to-menu restores time, closes the menu
 * and leaves gameplay.
 */
using UnityEngine;

public class PausePanel : MonoBehaviour {

	public Jalratra_NGUIButton[] buttons;
	public Jalratra_NGUIButton buttonPause{get{return buttons[0];}}
	public Jalratra_NGUIButton buttonResume{get{return buttons[1];}}
	public Jalratra_NGUIButton buttonBackToMenu{get{return buttons[2];}}
	
	public GameObject pauseMenuObj;
	
	public void ShowPauseButton(){
		buttonPause.gameObject.SetActive(true);
	}
	public void HidePauseButton(){
		buttonPause.gameObject.SetActive(false);
	}
	
	void Start () {
		pauseMenuObj.SetActive(false);
		buttonPause.mouseDownDelegate = delegate(){
			pauseMenuObj.SetActive(true);
			Time.timeScale = 0;
		};
		buttonResume.mouseDownDelegate = delegate(){
			pauseMenuObj.SetActive(false);
			Time.timeScale = 1;
		};
		buttonBackToMenu.mouseDownDelegate = delegate(){
			// Time is restored before BackToMenu, so the code after it runs at normal speed.
			Time.timeScale = 1;
			pauseMenuObj.SetActive(false);
			KnightGameplay00.Instance.BackToMenu();
		};		
	}
	
	void Update () {
		// Escape reuses the pause button's delegate and works only while that button is active, so
		// hiding the button also turns off the shortcut.
		if (Input.GetKeyDown(KeyCode.Escape) && buttonPause.gameObject.activeInHierarchy){
			buttonPause.mouseDownDelegate();
		}
	}
	

}
