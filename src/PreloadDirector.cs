/*
 * A ChildDirector for the preload stage. Showing it also shows the loading overlay and calls the
 * gameplay invoker. Hiding it hides that overlay, and Initialize starts it hidden.
 */
using UnityEngine;
public class PreloadDirector : ChildDirector {
	public FadingPanel fadingPanel;
	public LoadingPanel loadingPanel;
	public KnightGameplayInvoker gameplayInvoker;
	
	//################
	//	Override Methods
	//################
	//Invoke when show
	public override void Show(){
		base.Show ();
		
		loadingPanel.Show ();
		
		
		// This runs after the overlay is visible, so the loading screen is already up while the
		// invoker works.
		gameplayInvoker.Invoke ();
	}
	//Invoke when hide
	public override void Hide(){
		base.Hide ();
		loadingPanel.Hide ();
		
	}
	public override void Initialize(){
		Hide();
	}
	public override void Setup(){
		
	}
	public override void Reset(){
		
	}
}
