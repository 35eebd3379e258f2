/*
 * While a drag is active, places markerTran at the mouse's world point through detectCamera and
 * moves groundMarker to where a ray along the camera's forward axis hits layer 8. isDragging stops
 * a second drag coroutine from starting until the button is released. CoWaitForDrag begins a drag
 * only when the button is held in the upper half of the screen.
 */
using UnityEngine;
using System.Collections;

public class ACH_ScreenToField : MonoBehaviour 
{
	public Transform markerTran;
	public Transform groundMarker;
	public Camera detectCamera;
	
	Vector3 startDragPos;
	
	RaycastHit hit;
	
	[HideInInspector]
	public bool isDragging;
	
	private void Start()
	{
		startDragPos = Vector3.zero;
	}
	
	public void StartDragging()
	{
		if(isDragging)
			return;
			
		isDragging = true;
		
		startDragPos = Input.mousePosition;
		
		StartCoroutine("CoDragging");
	}
	
	IEnumerator CoWaitForDrag()
	{
		while(true)
		{
			if(Input.GetMouseButton(0))
			{
				// Screen y grows upward, so only presses in the top half count.
				if(Input.mousePosition.y > Screen.height * 0.5f)
				{
					StartDragging();
					break;
				}
			}
			
			yield return null;
		}
	}
	
	IEnumerator CoDragging()
	{
		while(true)
		{
			markerTran.position = detectCamera.ScreenToWorldPoint(Input.mousePosition);
			
			// The mask 1 << 8 limits hits to layer 8 within 1000 units. On a miss, groundMarker
			// keeps its last position.
			if(Physics.Raycast(markerTran.position, detectCamera.transform.forward, out hit, 1000, 1 << 8))
			{
				groundMarker.position = hit.point;
			}
			
			if(Input.GetMouseButtonUp(0))
			{
				isDragging = false;
				break;
			}
			
			yield return null;
		}
	}
}
