/*
 * Slides a set of DroneNode transforms between their show and hide positions. Show and Hide set
 * isShow and restart CoTransition, which eases every node toward its target for DURATION seconds
 * and then calls Stop to snap all of them exactly. The immediate variants set isShow and call Stop
 * directly. Awake hides everything and shifts the command button groups for the screen aspect
 * ratio.
 */
using UnityEngine;
using System.Collections;

public class HUDController : MonoBehaviour {
	
	//-------------------------------------------------------------------
	// public members

	public DroneNode[] nodeArray;
	public Transform groupLButton;
	public Transform groupRButton;
	bool isShow;
	float DURATION = 2f;

	/// <summary>
	/// The immediate score methods move only this node and leave isShow unchanged.
	/// </summary>
	DroneNode scoreNode
	{
		get{ return nodeArray[0]; }
	}

	//-------------------------------------------------------------------
	// methods

	public bool GetIsShow()
	{
		return isShow;
	}

	public void Show()
	{
		isShow = true;
		StopCoroutine( "CoTransition" );
		StartCoroutine( "CoTransition" );
	}

	public void Hide()
	{
		isShow = false;
		StopCoroutine( "CoTransition" );
		StartCoroutine( "CoTransition" );
	}

	public void ShowScoreNodeImmediately()
	{
		scoreNode.tran.localPosition = scoreNode.showPos;
	}

	public void HideScoreNodeImmediately()
	{
		scoreNode.tran.localPosition = scoreNode.hidePos;
	}

	public void ShowImmediately()
	{
		isShow = true;
		Stop();
	}
	
	public void HideImmediately()
	{
		isShow = false;
		Stop();
	}

	public void Stop()
	{
		// Halts every coroutine on this component, not just CoTransition.
		StopAllCoroutines();

		for( int i=0; i<nodeArray.Length; ++i )
		{
			nodeArray[ i ].tran.localPosition = isShow ? nodeArray[i].showPos: nodeArray[i].hidePos;
		}
	}

	void AdjustCommandButtonPosition()
	{
		float ratio = (float)Screen.width / Screen.height;
		
		Vector3 localPos = groupLButton.localPosition;
		// 4:3 (1.3333) gives t 0 and x 0.6; 16:9 gives t 1 and x 0; 16:10 (1.6) gives t ≈ 0.6 and
		// x ≈ 0.24. Lerp clamps, so wider or narrower screens stay at the ends.
		localPos.x = Mathf.Lerp( 0.6f, 0f, (ratio - 1.3333f) / ( 1.7778f - 1.3333f) );
		groupLButton.localPosition = localPos;
		
		localPos = groupRButton.localPosition;
		localPos.x = Mathf.Lerp( -0.6f, 0f, (ratio - 1.3333f) / ( 1.7778f - 1.3333f) );
		groupRButton.localPosition = localPos;
	}
	
	IEnumerator CoTransition()
	{
		float timepos = 0;
		while( timepos < DURATION )
		{
			timepos += Time.deltaTime;
			
			for( int i=0; i<nodeArray.Length; ++i )
			{
				nodeArray[ i ].tran.localPosition = Vector3.Lerp( nodeArray[i].tran.localPosition , isShow ? nodeArray[i].showPos: nodeArray[i].hidePos, 10f * Time.deltaTime );
			}
			yield return null;
		}
		
		// Snaps to exact targets, since the ease may not fully arrive in DURATION.
		Stop();
	}
	
	void Initialize()
	{
		HideImmediately();
		AdjustCommandButtonPosition();
	}
	
	void Awake()
	{
		Initialize();
	}
}
