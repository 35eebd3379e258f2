/*
 * Swings a sign about its Z axis between -90 degrees (hidden and inactive) and -20 degrees
 * (shown). ShowSeq sets the text, swings the sign in, holds it for 2 seconds times the multiplier
 * and swings it out. The isShow property plays just one swing. Each entry point stops running
 * coroutines first, and angleZ carries the current angle across swings.
 */
using UnityEngine;
using System.Collections;

public class TownSignAnim : MonoBehaviour {
	private const float SHOW_ANGLE = -20;
	private const float HIDE_ANGLE = -90;

	private const float DURATION = 1.0f;

	public Transform tran;
	public UILabel label;

	/// <summary>
	/// Kept between swings, so the frame after an interrupted swing starts again from the last
	/// eased angle.
	/// </summary>
	private float angleZ;

	void Awake () {
		angleZ = HIDE_ANGLE;

		mIsShow = false;
		tran.gameObject.SetActive(false);
	}

	private float durationMultiplier = 1.0f;

	public void ShowSeq (string text, float _durationMultiplier = 1.0f) {
		label.text = text;
		durationMultiplier = _durationMultiplier;

		// Stopping first makes a call during a sequence restart it instead of running two at once.
		this.StopAllCoroutines();
		StartCoroutine("CoShowSeq");
	}

	private IEnumerator CoShowSeq () {
		tran.localEulerAngles = Vector3.forward * HIDE_ANGLE;
		yield return StartCoroutine(CoAnimateShow());

		yield return new WaitForSeconds(2.0f * durationMultiplier);
		StartCoroutine(CoAnimateHide());
	}

	private bool mIsShow;
	public bool isShow {
		get { return mIsShow; }
		set {
			mIsShow = value;
			StopAllCoroutines();
			StartCoroutine( mIsShow ? "CoAnimateShow" : "CoAnimateHide" );
		}
	}

	private IEnumerator CoAnimateShow () {
		tran.gameObject.SetActive(true);

		tran.localEulerAngles = Vector3.forward * HIDE_ANGLE;
		float timepos = 0;
		// The loop lasts DURATION times the multiplier, for example 2 seconds with a multiplier of
		// 2, which also halves the easing rate.
		while(timepos < DURATION * durationMultiplier) {
			// Each frame closes deltaTime * 10 / multiplier of the gap. At 60 fps with a
			// multiplier of 1 that is about one sixth per frame, so the angle is almost at the
			// target after a second, and the line after the loop snaps it there.
			angleZ = Mathf.Lerp(angleZ, SHOW_ANGLE, Time.deltaTime * 10 / durationMultiplier);
			tran.localEulerAngles = Vector3.forward * angleZ;

			timepos += Time.deltaTime;
			yield return null;
		}
		tran.localEulerAngles = Vector3.forward * SHOW_ANGLE;
	}

	private IEnumerator CoAnimateHide () {
		tran.gameObject.SetActive(true);

		tran.localEulerAngles = Vector3.forward * SHOW_ANGLE;
		float timepos = 0;
		while(timepos < DURATION * durationMultiplier) {
			angleZ = Mathf.Lerp(angleZ, HIDE_ANGLE, Time.deltaTime * 10 / durationMultiplier);
			tran.localEulerAngles = Vector3.forward * angleZ;

			timepos += Time.deltaTime;
			yield return null;
		}
		tran.localEulerAngles = Vector3.forward * HIDE_ANGLE;

		// The sign is turned off only after the swing out completes.
		tran.gameObject.SetActive(false);
	}

	void OOnGUI() {
		if(GUILayout.Button("Show")) { isShow = true; }
		if(GUILayout.Button("Hide")) { isShow = false; }
		if(GUILayout.Button("MidGuard")) { ShowSeq("MidGuard", 1.0f); }
	}
} // class
