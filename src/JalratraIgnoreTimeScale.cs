/*
 * The real seconds of the last frame, whatever the time scale, for parts that keep moving while
 * the game is paused.
 */
using UnityEngine;

public class JalratraIgnoreTimeScale {
	private static JalratraIgnoreTimeScale mShared;
	public static JalratraIgnoreTimeScale Shared {
		get {
			if (mShared == null) {
				mShared = new JalratraIgnoreTimeScale();
			}
			return mShared;
		}
	}

	public float realTimeDelta {
		get { return Time.unscaledDeltaTime; }
	}
}
