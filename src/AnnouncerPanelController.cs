/*
 * Slides an announcement panel in, holds it, then hides it and fires an optional callback. Display
 * resets any announcement in progress, sets the label text and avatar visibility, stores the
 * callback and hold time, then starts CoAnnounce by name. CoAnnounce eases the group toward the
 * origin and the label toward locators[0] for duration seconds, waits stillDuration, snaps both
 * back to their hidden spots, deactivates the group and invokes the callback. Display stores the
 * new callback after Reset clears the old one, so a callback can call Display to chain
 * announcements.
 */
using UnityEngine;
using System.Collections;

public class AnnouncerPanelController : MonoBehaviour {

	//-------------------------------------------------------------------
	// static members
	
	readonly float HIDE_POS = -900f;
	/// <summary>
	/// Used as a Lerp factor times Time.deltaTime, so each frame covers a fraction of the remaining
	/// distance; at 60 fps that is about 20/60 ≈ 0.33.
	/// </summary>
	readonly float DAMPING = 20f;

	//-------------------------------------------------------------------
	// public members

	public static AnnouncerPanelController instance;
	
	//=====================================
	// action
	public delegate void ActionCallback();
	/// <summary>
	/// Cleared by Reset, replaced by each Display call and invoked once at the end of CoAnnounce.
	/// </summary>
	public ActionCallback finishDisplayCallback;

	public Transform[] trans;
	/// <summary>
	/// locators[0] holds the label's shown position and locators[1] its hidden position.
	/// </summary>
	public Transform[] locators;
	public UILabel label;
	public UI2DSprite avatarWidget;

	//-------------------------------------------------------------------
	// privates

	float duration = 0.5f;
	float stillDuration = 1f;

	//-------------------------------------------------------------------
	// properties

	Transform groupTran
	{
		// trans[0] is the whole group; activating and deactivating it shows and hides the panel.
		get{ return trans[0]; }
	}
	
	Transform labelTran
	{
		get{ return trans[1]; }
	}
	
	//-------------------------------------------------------------------
	// methods

	//=====================================
	/// <summary>
	/// Display the specified text and _duration.
	/// </summary>
	/// <param name="text">Text.</param>
	/// <param name="_duration">Duration.</param>
	public void Display( string text, bool showAvatar=true, ActionCallback callback=null, float _duration=1f )
	{
		// Stopping the old run first means a new Display replaces an announcement in progress, and
		// the old callback never fires.
		Reset();
		avatarWidget.enabled = showAvatar;
		groupTran.gameObject.SetActive( true );
		finishDisplayCallback = callback;
		label.text = text;
		stillDuration = _duration;
		// Started by name so that Reset's StopCoroutine("CoAnnounce") can stop it.
		StartCoroutine( "CoAnnounce" );
	}

	IEnumerator CoAnnounce()
	{
		float timepos = 0f;
		// The ease runs for a fixed time, not until arrival, so the group may still sit slightly
		// off zero while the text is held.
		while( timepos < duration )
		{
			groupTran.localPosition = Vector3.Lerp( groupTran.localPosition, Vector3.zero, Time.deltaTime * DAMPING );
			labelTran.localPosition = Vector3.Lerp( labelTran.localPosition, locators[0].localPosition, Time.deltaTime * DAMPING );
			timepos += Time.deltaTime;
			yield return null;
		}

		yield return new WaitForSeconds( stillDuration );

		// Returns to the same hidden layout Reset sets, so the next Display starts from a known
		// place.
		groupTran.localPosition = Vector3.right * HIDE_POS;
		labelTran.localPosition = locators[1].localPosition;
		groupTran.gameObject.SetActive( false );

		// Runs after the group is deactivated, so a callback that calls Display reactivates it.
		if( finishDisplayCallback != null )
		{
			finishDisplayCallback();
		} 
	}

	void Reset()
	{
		StopCoroutine( "CoAnnounce" );
		groupTran.localPosition = Vector3.right * HIDE_POS;
		labelTran.localPosition = locators[1].localPosition;
		finishDisplayCallback = null;
		groupTran.gameObject.SetActive( false );
	}

	//=====================================
	// UnityMethod

	void Initialize()
	{
		Reset();
	}

	void Awake()
	{
		instance = this;
		Initialize();
	}

	//=====================================
	// Logic

	void OOnGUI()
	{
		// test
		if( GUILayout.Button("Test") )
		{
			// Chains three announcements through callbacks, showing the avatar only on the first.
			Display("Boss\nBattle!!", true, ()=>
			{
				Display("Ready!!!", false, ()=>
				{
					Display("Go!!!", false, null, 1f);
				}, 1f);
			}, 1f);
		}
	}
}
