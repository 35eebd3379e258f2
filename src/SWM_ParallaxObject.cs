/*
 * Shifts a set of objects along z away from where they stood at Awake, by an amount proportional
 * to a displacement pushed in by SWM_TextureOffseterController.
 */
using UnityEngine;

public class SWM_ParallaxObject : MonoBehaviour {

    public Transform[] objs;

    Vector3[] initPos;


    public float multiplier = 1f;

    Vector3 newPos=Vector3.zero;
    void Awake()
    {
        initPos = new Vector3[objs.Length];
        for (int i = 0; i < objs.Length; i++)
        {
            initPos[i] = objs[i].position;
        }

    }

	/// <summary>
	/// The position is set, not accumulated: a start z of 10 with displacement 4 and multiplier 0.5
	/// gives z = 8 every time. objs must be filled before Awake, because initPos is sized there.
	/// </summary>
	public void Move(float displacement)
    {
        for (int i = 0; i < objs.Length; i++)
	    {
            newPos = initPos[i];
            newPos.z -= displacement*multiplier;
            objs[i].position = newPos;
	    }

	}

}
