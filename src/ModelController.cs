/*
 * Drives a character Animator through an integer actionId parameter, guarded by a simple priority
 * lock. PlayAnimation sets the id, and after duration seconds CoPlayAnimation sets it back to -1
 * and clears the lock. Calls with a lower priority than the current one are ignored. Blink
 * flickers the skinned mesh renderer three times.
 */
using UnityEngine;
using System.Collections;

public class ModelController : MonoBehaviour {
	public Animator modelAnimator;

	public enum ActionName {
		Idle = -1,
		PreSwordAttack = 0,
		Atk01 = 1,
		Atk02 = 2,
		Atk03 = 3,
		Hurt = 4,
		DieBack = 5,
		DieFront = 6,
		Walk = 7,
		Run = 8,
		Crouch = 9
	}

	float animDuration;

	public void Blink() {
		StopCoroutine("CoBlink");
		StartCoroutine("CoBlink");
	}

	IEnumerator CoBlink() {
		SkinnedMeshRenderer _renderer = modelAnimator.GetComponentInChildren<SkinnedMeshRenderer>();
		// Six steps of 0.05 seconds switch between visible and hidden, giving three blinks over
		// 0.3 seconds, and the mesh ends visible.
		for(int i=0; i<3 * 2; i++) {
			_renderer.enabled = i % 2 == 0;
			yield return new WaitForSeconds(0.05f);
		}
		_renderer.enabled = true;
	}

	#region PlayAnimation
	int cachePriority = -1;
	public string GetActionClipName(int index) {
		// Clip names come from the enum, so 1 gives "Atk01" and the animator's state names must
		// match these names.
		return ((ActionName)index).ToString();
	}
	
	public void PlayAnimation(int id, float duration = 0f, int _priority = -1, bool forcePlay = false, bool isOverrideID = false) {
		// An equal priority replaces the current action, so the default of -1 plays only while
		// nothing higher is locked.
		if(_priority < cachePriority) return;
		animDuration = duration;
		cachePriority = _priority;
		// isOverrideID sends -1 but still takes the priority lock and can still force-play the
		// clip by name.
		modelAnimator.SetInteger("actionId", isOverrideID ? -1 : id);

		StopCoroutine("CoPlayAnimation");
		if(forcePlay) {
			modelAnimator.Play(GetActionClipName(id), 0, 0f);
		}
		StartCoroutine("CoPlayAnimation");
	}

	public void CancleAnimation(int _priority = -1) {
		if(_priority < cachePriority) return;
		cachePriority = -1;
		modelAnimator.SetInteger("actionId", -1);
	}

	IEnumerator CoPlayAnimation() {
		yield return new WaitForSeconds(animDuration);
		modelAnimator.SetInteger("actionId", -1);
		cachePriority = -1;
	}

	#endregion
}
