/*
 * Measures one left-button drag against its starting point and reports it as an angle, a distance
 * and a duration. StartDrag records the press point and runs a per-frame coroutine that calls
 * draggingCallback every frame until release, then calls dragFinishCallback once. Instance sets
 * the "DragInput Module" resource path before returning the base class's instance.
 */
using UnityEngine;
using System.Collections;

public class ACH_DragInput : Jalratra_ModuleMono<ACH_DragInput>
{
	public delegate void ActionCallback(float _angle, float _distance, float _duration);
	public ActionCallback draggingCallback;
	public ActionCallback dragFinishCallback;
	
	// Interface 
	public static new ACH_DragInput Instance
	{
		get 
		{
			if(resourcesPath == null)
				resourcesPath = "DragInput Module";
				
			return InternalCallInstance;
		}
	}

	float angle;
	float dragDistance;
	float timePos;
	Vector3 diff;
	Vector3 beginDragPos;

	protected override void Initialize()
	{
		angle = 0;
		dragDistance = 0;
		timePos = 0;
		
		beginDragPos = Vector3.zero;
		diff = Vector3.zero;
	}
	
	protected override void Linkage()
	{
	}
	
	public override void Setup()
	{
	}
	
	public override void Reset()
	{
	}
	
    protected override void WindowOnGUI()
    {
    }
	
	public void StartDrag()
	{
		// Restarting cancels any drag already running, so only one coroutine writes the shared
		// fields.
		StopCoroutine("CoUpdateDrag");
		StartCoroutine("CoUpdateDrag");
	}
	
	IEnumerator CoUpdateDrag()
	{
		beginDragPos = Input.mousePosition;
		timePos = 0;
		
		while(true)
		{
			if(Input.GetMouseButtonUp(0))
				break;
			
			diff = Input.mousePosition - beginDragPos;
			dragDistance = diff.magnitude;
			// Radians from screen +x, counter-clockwise, in the range -π..π; a drag straight up
			// gives π/2.
			angle = Mathf.Atan2(diff.y, diff.x);
			
			timePos += Time.deltaTime;
			
			if(draggingCallback != null)
				draggingCallback.Invoke(angle, dragDistance, timePos);
			
			yield return null;
		}

		
		// Reports the values measured on the last frame before release. The release frame itself
		// is never measured, so a release on the first frame leaves angle and distance as the
		// previous drag set them.
		if(dragFinishCallback != null)
			dragFinishCallback.Invoke(angle, dragDistance, timePos);
	}

}
