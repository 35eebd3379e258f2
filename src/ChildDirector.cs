/*
 * Base class for the chapter directors that MasterDirector shows and hides. isShow records
 * visibility, the base Show and Hide only set that flag, and the other hooks are empty for
 * subclasses to fill.
 */
using UnityEngine;

public class ChildDirector : MonoBehaviour {

	[HideInInspector]
	public bool isShow;
	
	public virtual void Show(){
		isShow = true;
	}
	public virtual void Hide(){
		isShow = false;
	}
	
	public virtual void Setup(){
		
	}
	
	public virtual void Initialize(){
		
	}
	
	public virtual void Reset(){
		
	}
	
	void Awake () {
		Initialize();
	}
}
