/*
 * Tweens one transform between poses taken from locator transforms, the target index being the
 * state held in an RFC_State. The delegate given to RFC_State takes the new state, stops the
 * tweens from the previous change and queues fresh move, scale and rotate tweens toward that
 * locator, all over the same duration. Awake creates the state holder with −1 and snaps the
 * transform to locator 0 without tweening.
 */
using UnityEngine;
using System.Collections.Generic;

public class UAV_TransformState : MonoBehaviour {
	public Transform[] locators;
	public Transform tran;
	public RFC_State posScale;
	/// <summary>
	/// Completion callback handed to the move tween only; the scale and rotate tweens get null.
	/// </summary>
	private UAV_Node.ActionCallback callback;
	public enum EasingType {
		Linear,
		EaseOut,
		EaseIn,
		Bounce
	};

	public EasingType moveEasing = EasingType.EaseOut;
	public EasingType scaleEasing = EasingType.EaseOut;
	public EasingType rotateEasing = EasingType.EaseOut;
	/// <summary>
	/// Tweens from the last state change, kept so that the next change can stop them.
	/// </summary>
	private List<UAV_Node> cacheNodeList = new List<UAV_Node>();
	public float duration = 1f;

	public int GetState() {
		return posScale.state;
	}

	public void SetState(int _state, UAV_Node.ActionCallback _callback = null) {
		// Stored before the state is assigned so the move tween built for this change picks it up.
		callback = _callback;
		posScale.state = _state;
	}

	private void StopNodeInCacheNodeList() {
		for(int i=0; i<cacheNodeList.Count; i++) {
			if(cacheNodeList != null) {
				cacheNodeList[i].Stop();
			}
		}

		// Clearing keeps the list to at most the three tweens of the current change.
		cacheNodeList.Clear();
	}

	private void AddMoveNode(int newState) {
		// Linear maps to MathLinear, EaseIn and EaseOut to the cubic curves, Bounce to
		// BounceEaseOut; scale and rotation repeat this mapping.
		if(moveEasing == EasingType.Linear) {
			// Each tween starts from the current local pose with zero delay, so an interrupted
			// tween continues from where it stopped.
			cacheNodeList.Add(UAV_MovementNode.MoveAction(tran, tran.localPosition, locators[newState].localPosition, duration, 0f, UAV_Manager.MathLinear, true, null, callback));
		} else if(moveEasing == EasingType.EaseIn) {
			cacheNodeList.Add(UAV_MovementNode.MoveAction(tran, tran.localPosition, locators[newState].localPosition, duration, 0f, UAV_Manager.CubicEaseIn, true, null, callback));
		} else if(moveEasing == EasingType.EaseOut) {
			cacheNodeList.Add(UAV_MovementNode.MoveAction(tran, tran.localPosition, locators[newState].localPosition, duration, 0f, UAV_Manager.CubicEaseOut, true, null, callback));
		} else if(moveEasing == EasingType.Bounce) {
			cacheNodeList.Add(UAV_MovementNode.MoveAction(tran, tran.localPosition, locators[newState].localPosition, duration, 0f, UAV_Manager.BounceEaseOut, true, null, callback));
		}
	}
	private void AddScaleNode(int newState) {
		if(scaleEasing == EasingType.Linear) {
			cacheNodeList.Add(UAV_ScaleNode.ScaleAction(tran, tran.localScale, locators[newState].localScale, duration, 0f, UAV_Manager.MathLinear, true, null, null));
		} else if(scaleEasing == EasingType.EaseIn) {
			cacheNodeList.Add(UAV_ScaleNode.ScaleAction(tran, tran.localScale, locators[newState].localScale, duration, 0f, UAV_Manager.CubicEaseIn, true, null, null));
		} else if(scaleEasing == EasingType.EaseOut) {
			cacheNodeList.Add(UAV_ScaleNode.ScaleAction(tran, tran.localScale, locators[newState].localScale, duration, 0f, UAV_Manager.CubicEaseOut, true, null, null));
		} else if(scaleEasing == EasingType.Bounce) {
			cacheNodeList.Add(UAV_ScaleNode.ScaleAction(tran, tran.localScale, locators[newState].localScale, duration, 0f, UAV_Manager.BounceEaseOut, true, null, null));
		}
	}

	private void AddRotateNode(int newState) {
		if(rotateEasing == EasingType.Linear) {
			cacheNodeList.Add(UAV_QuaternionNode.RotateAction(tran, tran.localRotation, locators[newState].localRotation, duration, 0f, UAV_Manager.MathLinear, true, null, null));
		} else if(rotateEasing == EasingType.EaseIn) {
			cacheNodeList.Add(UAV_QuaternionNode.RotateAction(tran, tran.localRotation, locators[newState].localRotation, duration, 0f, UAV_Manager.CubicEaseIn, true, null, null));
		} else if(rotateEasing == EasingType.EaseOut) {
			cacheNodeList.Add(UAV_QuaternionNode.RotateAction(tran, tran.localRotation, locators[newState].localRotation, duration, 0f, UAV_Manager.CubicEaseOut, true, null, null));
		} else if(rotateEasing == EasingType.Bounce) {
			cacheNodeList.Add(UAV_QuaternionNode.RotateAction(tran, tran.localRotation, locators[newState].localRotation, duration, 0f, UAV_Manager.BounceEaseOut, true, null, null));
		}
	}

	void Awake() {
		posScale = new RFC_State(
			delegate(int oldState, int newState) {
				StopNodeInCacheNodeList();
				// The easing fields are read at each change, so edits to them apply from the next
				// change.
				AddMoveNode(newState);
				AddScaleNode(newState);
				AddRotateNode(newState);
			},
			-1
		);

		// locators needs an entry 0, and every state value used must be below locators.Length.
		tran.localPosition = locators[0].localPosition;
		tran.localScale = locators[0].localScale;
		tran.localRotation = locators[0].localRotation;
	}

	void OnGUI () {
		if(GUILayout.Button("0")) {
			posScale.state = 0;
		}
		
		if(GUILayout.Button("1")) {
			posScale.state = 1;
		}
	}
}
