/*
 * Keeps this transform on its parent's x axis at a percentage of the anchor's distance from the
 * centre, every frame and in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]

public class Jalratra_NGUIAnchor : MonoBehaviour 
{
    public bool runOnlyOnce = true;
    public float relativeOffsetPercent;
    public Transform anchor;

    bool mStarted = false;

	public Jalratra_NGUIAnchor () 
	{
	}

    //alignment.

    void Start()
    {
        UICamera.onScreenResize += ScreenSizeChanged;
        mStarted = true;
    }

    void OnDestroy()
    {
        UICamera.onScreenResize -= ScreenSizeChanged;
    }

    void Update()
    {
        if (anchor == null)
        {
            return;
        }
        float anchorDistanceX = Mathf.Abs(anchor.localPosition.x);

        // An anchor at x = -400 with relativeOffsetPercent 50 puts this object at x = 200; y and z
        // are set to zero.
        transform.localPosition = Vector3.right * anchorDistanceX* relativeOffsetPercent*0.01f;
    }

    void ScreenSizeChanged()
    {
        if (mStarted && runOnlyOnce)
        {
            Update();
        }
    }
}
