/*
 * Base of the adventure scene's parts that GameplayDirector waits for and freezes. A part sets
 * initialized once it is ready (IsInitialized); setting isFreeze to a new value calls OnFreeze or
 * OnUnFreeze, and while frozen the update delegate does not run.
 */
using UnityEngine;

public class AdventureModeUpdate : MonoWithUpdateDelegate<AdventureModeUpdate> {
	protected bool initialized;
	public bool IsInitialized {
		get { return initialized; }
	}

	private bool mIsFreeze;
	public bool isFreeze {
		get { return mIsFreeze; }
		set {
			if (mIsFreeze == value) {
				return;
			}
			mIsFreeze = value;
			if (mIsFreeze) {
				OnFreeze();
			} else {
				OnUnFreeze();
			}
		}
	}

	protected override void Update() {
		if (!mIsFreeze) {
			base.Update();
		}
	}

	protected virtual void MainUpdate() {
	}

	protected virtual void OnFreeze() {
	}

	protected virtual void OnUnFreeze() {
	}
}
