/*
 * A singleton that tracks a left-mouse drag. StartDragging records the start point and fires the
 * start callback. A coroutine then reports the offset from that start point every frame, and on
 * release it reports the absolute release position. Static helpers convert between screen pixels
 * and NGUI node units against a 768-unit reference height.
 */
using UnityEngine;
using System.Collections;

// this is a globle class 
// controlling what happened when player start drag, dragging and ending

public class ALC_DragManager : MonoBehaviour {
	public delegate void DragCallback( Vector3 _val );
	public static ALC_DragManager Instance;

	public DragCallback startDragCallback;
	public DragCallback draggingCallback;
	public DragCallback endDragCallback;
	
	Vector3 startDragPos;
	public bool isDragging;

	public static float screenToNodeRatio;
	public static float nodeToScreenRatio;

	static float nguiManualHeight = 768f;

	/// <summary>
	/// Must run again if the screen height changes. At 1536 pixels high the ratio is 0.5, so a
	/// 100-pixel drag becomes 50 node units.
	/// </summary>
	public static void RecalculateScreenHeightRatio () {
		screenToNodeRatio = nguiManualHeight / Screen.height;
		nodeToScreenRatio = Screen.height / nguiManualHeight;
	}

	public static Vector3 ScreenToNodePos ( Vector3 screenPos ) {
		return screenPos * screenToNodeRatio;
	}
	
	public static Vector3 NodeToScreenPos ( Vector3 nodePos ) {
		return nodePos * nodeToScreenRatio;
	}

	public void StartDragging () {
		startDragPos = Input.mousePosition;
		isDragging = true;

		if ( startDragCallback != null ) {
			startDragCallback( startDragPos );
		}

		// Stopping first keeps only one polling loop alive when a new drag begins before the last
		// one ends.
		StopCoroutine( "CoDragging" );
		StartCoroutine( "CoDragging" );
	}
	
	IEnumerator CoDragging () {
		while(isDragging) {
			if ( Input.GetMouseButtonUp(0) ) {
				isDragging = false;
				if ( endDragCallback != null ) {
					endDragCallback( Input.mousePosition );
				}
			}
			else {
				if ( draggingCallback != null ) {
					draggingCallback( Input.mousePosition - startDragPos );
				}
			}

			yield return null;
		}
	}


	void Awake () {
		Instance = this;

		// be robust
		startDragPos = Vector3.zero;
		isDragging = false;

		RecalculateScreenHeightRatio();
	}

	// Use this for initialization
	void Start () {
	}
}
