/*
 * Scrolls the renderer's main texture horizontally with a displacement; a displacement of 10 at
 * relativeSpeed 0.3 gives an offset of 3.
 */
using UnityEngine;

public class SWM_TextureOfferter : MonoBehaviour {

    public float relativeSpeed=0.3f;
	
	public void UpdateOffset(float displacement)
    {
        GetComponent<Renderer>().material.SetTextureOffset("_MainTex", Vector2.right * (displacement * relativeSpeed));
	}
}
