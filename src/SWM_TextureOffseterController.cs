/*
 * Each frame it takes the camera's z, scales it, and feeds it as one shared displacement to every
 * texture scroller and to both parallax groups. The two transforms come from MonoPointerHub under
 * "MainCamera" and "PlayerTran", so the hub's Awake must run first; if either is missing the
 * component switches itself off. Start also spreads out the scrollers' speeds so each layer moves
 * at its own rate.
 */
using UnityEngine;




public class SWM_TextureOffseterController : MonoBehaviour {


    Transform playerTran;
    Transform mainCameraTran;

    public SWM_ParallaxObject parallaxObject,parallaxObject2;

    float mSharedDisplacement;
    public float sharedDisplacement
    {
        set
        {
            mSharedDisplacement = value;
            // Changes of less than 0.001 from the last applied value are stored but not passed on,
            // so the getter can differ slightly from what the layers show. cacheDisplacement
            // starts at 0, so a first value within 0.001 of zero is not applied.
            if (Mathf.Abs(cacheDisplacement - mSharedDisplacement) < THRESHOLD)
            {
                return;
            }
            for (int i = 0; i < textureOfferterArray.Length; i++)
            {
                textureOfferterArray[i].UpdateOffset(mSharedDisplacement);
            }

            parallaxObject.Move(mSharedDisplacement);
            parallaxObject2.Move(mSharedDisplacement);
            cacheDisplacement = mSharedDisplacement;
        }
        get
        {
            return mSharedDisplacement;
        }
    }

    float cacheDisplacement;

    const float THRESHOLD = 0.001f;


    public SWM_TextureOfferter[] textureOfferterArray;

    public float multiplier = 1f;

    public float speedDistribution = 0.05f;
    public float baseSpeed = 0.3f;

    // Use this for initialization
    void Start () 
    {
        mainCameraTran = MonoPointerHub.controller.GetTran("MainCamera");
        playerTran = MonoPointerHub.controller.GetTran("PlayerTran");
        if (playerTran == null || mainCameraTran == null)
        {
            JalratraDebug.Log("Unassign playerTran,mainCameraTran");
            enabled = false;
            return;

        }
        for (int i = 0; i < textureOfferterArray.Length; i++)
        {
            // Length / 2 is integer division: with 4 scrollers, base 0.3 and step 0.05, the speeds
            // are 0.15, 0.2, 0.25 and 0.3.
            textureOfferterArray[i].relativeSpeed = baseSpeed + (i - textureOfferterArray.Length / 2 -1) * speedDistribution;
        } 

	}
	
	// Update is called once per frame
	void Update () 
    {
	    // The player terms cancel, so this equals the camera's z times multiplier.
	    sharedDisplacement=(playerTran.position.z + (mainCameraTran.position.z-playerTran.position.z))*multiplier;

	}
}
