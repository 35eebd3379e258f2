/*
 * Runs a two-widget bar whose background width is set by ratio between beginWidth and maxWidth,
 * and whose tube eases toward a fraction of that width. CoAnimateTube moves the tube from Show
 * until Hide or Reset stops it.
 */
using UnityEngine;
using System.Collections;

public class G_TubeBar : MonoBehaviour {

	//-------------------------------------------------------------------
	// public members

	public UIWidget bg;
	public UIWidget tube;
	public int beginWidth = 600;
	public int maxWidth = 1000;

	//-------------------------------------------------------------------
	// private members

	int targetW;
	
	//-------------------------------------------------------------------
	// methods

	public void Show()
	{
		bg.enabled = true;
		tube.enabled = true;
		StopCoroutine( "CoAnimateTube" );
		StartCoroutine( "CoAnimateTube" );
	}

	public void Hide()
	{
		StopCoroutine( "CoAnimateTube" );
		bg.enabled = false;
		tube.enabled = false;
	}

	public void SetBGWidthByRatio( float ratio )
	{
		// Mathf.Lerp clamps the ratio; 0.5 gives (int)Lerp(600, 1000, 0.5) = 800.
		bg.width = (int)Mathf.Lerp( beginWidth, maxWidth, ratio );
	}

	public void SetTubeWidthByRatio( float ratio )
	{
		// Reads bg.width now, so set the background first; later background changes don't update
		// the target.
		targetW = (int)Mathf.Lerp( 0, bg.width, ratio );
	}

	IEnumerator CoAnimateTube()
	{
		while( true )
		{
			yield return null;
			if( tube.width == targetW )
			{
				continue;
			}
			float width = Mathf.Lerp( tube.width, targetW, Time.deltaTime * 3f );
			// Rounds toward the target, up when growing and down when shrinking, so the integer
			// width moves by at least 1 each frame and reaches the target instead of stalling.
			tube.width = targetW > tube.width ? Mathf.CeilToInt( width ) : (int)width;
		}
	}

	void Initialize()
	{
		bg.width = beginWidth;
		targetW = beginWidth;
		tube.width = 0;
		targetW = 0;
	}

	public void Setup()
	{
	}

	public void Reset()
	{
		bg.width = beginWidth;
		targetW = beginWidth;
		tube.width = 0;
		targetW = 0;
		// Widths are reset here but the widgets stay enabled.
		StopCoroutine( "CoAnimateTube" );
	}

	void Awake()
	{
		Initialize();
	}

	void Start()
	{
	}

}
