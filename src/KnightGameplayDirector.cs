/*
 * Starts and stops the gameplay screen. Show turns on the UI and loading panel and asks the
 * invoker to reset. Hide turns off the UI, cameras, countdown and input. Initialize simply hides.
 */
using UnityEngine;

public class KnightGameplayDirector : ChildDirector {
	public KnightGameplayInvoker gameplayInvoker;

	public GameObject uiGroup;
	public LoadingPanel loadingPanel;
	public FadingPanel fadingPanel;

	public UILabel countdownLabel;
	public GameObject countdownObj;

	public InputSwitcher inputSwitcher;
	
	public Camera[] cameras;

	public void SetCamerasEnable(bool _enable){
		for(int i=0;i<cameras.Length;i++) cameras[i].enabled=_enable;
	}

	
	#region implemented abstract members of ChildDirector
	public override void Show ()
	{
		base.Show();
		
		uiGroup.SetActive(true);
		loadingPanel.Show();
		
		// Cameras and input come on only in the innermost callback. That runs after the invoker's
		// reset completes, the loading panel finishes its display and the fade from black ends, so
		// nothing is visible or controllable while pools reload.
		gameplayInvoker.Reset(() => {
			loadingPanel.Display(1f, () => {
				fadingPanel.DisplayFromBlack(()=>{
					SetCamerasEnable(true);
					inputSwitcher.enabled = true;
				});
			});
		});
	}
	
	public override void Hide ()
	{
		base.Hide ();
		uiGroup.SetActive(false);
		SetCamerasEnable(false);
		countdownObj.SetActive(false);
		inputSwitcher.enabled = false;
	}
	
	public override void Initialize ()
	{
		Hide ();
	}
	
	public override void Setup ()
	{
	}
	
	public override void Reset ()
	{
		countdownObj.SetActive(false);
	}
	#endregion

}
