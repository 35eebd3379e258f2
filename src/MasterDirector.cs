/*
 * Switches the app between chapters. Setting chapter shows the child director whose array index
 * equals the chapter's value and hides every other one. This means childDirectors must follow the
 * enum order: PRELOAD 0, LOBBY 1, GAMEPLAY 2, RESULT 3.
 */
using UnityEngine;

public class MasterDirector : MonoBehaviour {

	public static MasterDirector Instance;
	
	public ChildDirector[] childDirectors;

	public enum Chapter{
		NONE = -1,
		PRELOAD,
		LOBBY,
		GAMEPLAY,
		RESULT,
	}
	
	public Chapter beginChapter = Chapter.LOBBY;
	
	Chapter mChapter;
	public Chapter chapter{
		get{return mChapter;}
		set{
			// Assigning the current chapter again does nothing.
			if (mChapter == value){
				return;
			}
			mChapter = value;
			for (int i = 0; i < childDirectors.Length; i++) {
				// NONE (-1) matches no index, so every child would be hidden.
				if (i == (int)mChapter){
					if (!childDirectors[i].isShow)
					childDirectors[i].Show();
				}else{
					if (childDirectors[i].isShow)
					childDirectors[i].Hide();
				}
			}
		}
	}
	
	void Awake () {
		Instance = this;
		// Starting at NONE ensures the first assignment of beginChapter is never skipped as a
		// no-op.
		mChapter = Chapter.NONE;
	}
	void Start () {
		for (int i = 0; i < childDirectors.Length; i++) {
			childDirectors[i].Setup();
		}
		// Children are set up first; beginChapter is applied only in the callback handed to the
		// fade from black.
		FadingPanel.instance.DisplayFromBlack(delegate() {
			chapter = beginChapter;
		});
		RadioController.instance.CrossFadeSong((int)RadioController.Song.Lobby);
	}	
}
