/*
 * Switches the sky backdrop between a normal and a warp object and turns two mountain rotators
 * from a virtual Z position. Setting isWarpBG keeps both backdrops and the warp texture offsetter
 * in step, and Awake starts in normal mode.
 */
using UnityEngine;

public class BGSkyDirector : MonoBehaviour {
	public Transform avatarTran;
	public WG_RotateDistance[] mountainRotates;

	public GameObject normalBG;
	public GameObject warpBG;
	public WG_TextureOffseter warpTextureOffseter;

	private bool mIsWarpBG;
	public bool isWarpBG {
		get {
			return mIsWarpBG;
		}

		set {
			mIsWarpBG = value;
			normalBG.SetActive(!mIsWarpBG);
			warpBG.SetActive(mIsWarpBG);
			warpTextureOffseter.enabled = mIsWarpBG;
		}
	}

	public void EnableWarpTextureOffseter() {
		warpTextureOffseter.enabled = true;
	}

	public void DisableWarpTextureOffseter() {
		warpTextureOffseter.enabled = false;
	}

	public void Reset() {
		// mountainRotates needs at least two entries; the offsetter is re-enabled here whichever
		// backdrop is showing.
		mountainRotates[0].tran.localRotation = Quaternion.identity;
		mountainRotates[1].tran.localRotation = Quaternion.identity;
		warpTextureOffseter.enabled = true;
	}

	public void UpdateBGEnvironment(float virZ) {
		mountainRotates[0].UpdateOffset(virZ);
		// Opposite signs make the two mountains turn in opposite directions for the same virZ.
		mountainRotates[1].UpdateOffset(-virZ);
	}
	
	void Awake() {
		isWarpBG = false;
	}
}
