/*
 * Pins UI transforms to the centre, left edge or right edge of the screen for a fixed UI height,
 * on Start and whenever NGUI reports a resize.
 */
using UnityEngine;

[ExecuteInEditMode]
//Be sure to be run first.

public class Jalratra_NGUIAnchorMaster : MonoBehaviour
{
    public Transform[] targetsCenter;
    public Transform[] targetsLeft;
    public Transform[] targetsRight;


    public static float manualHeight=768f;
    //alignment.
    void Reposition()
    {
        // Half the screen width in UI units at the fixed height: 1920×1080 gives 768 × 1920 / 1080
        // / 2 ≈ 682.7.
        float toWid = manualHeight * Screen.width / Screen.height * 0.5f;
        if (targetsCenter != null)
        {
            for (int i = 0; i < targetsCenter.Length; i++)
            {
                // Centre targets go to the origin and left and right targets to ± that half-width,
                // losing any y or z they had.
                targetsCenter[i].localPosition = Vector3.zero;
            }
        }
        if (targetsRight != null)
        {
            for (int i = 0; i < targetsRight.Length; i++)
            {
                targetsRight[i].localPosition = Vector3.right * toWid;
            }
        }
        if (targetsLeft != null)
        {
            for (int i = 0; i < targetsLeft.Length; i++)
            {
                targetsLeft[i].localPosition = -Vector3.right * toWid;
            }
        }

        
    }

    void Awake()
    {
        UICamera.onScreenResize += Reposition;
    }

    void OnDestroy()
    {
        UICamera.onScreenResize -= Reposition;
    }

	void Start ()
    {
        Reposition();
    }
}
