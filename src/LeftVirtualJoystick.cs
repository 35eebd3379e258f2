/*
 * Provides an on-screen joystick on the left part of the screen. A touch that begins left of
 * horXSize (39% of the width) anchors firstPos and claims that finger. Each move sets axisValue to
 * the drag offset divided by maxDragDistance, clamped to -1..1 on each axis. When the claiming
 * finger ends or is cancelled, the axis resets to zero. While the joystick is active, OnGUI draws
 * the base at the anchor and the knob at the touch.
 */
using UnityEngine;

public class LeftVirtualJoystick : MonoBehaviour {
	Vector3 firstPos;
	Vector3 lastPos;
	public float dragDistance;
	
	public Vector2 dragThreshold = Vector2.zero;

	bool activeJoystick = false;
	int joystickFingerId = -1;
	public Texture touchTexture;
	public Texture baseTexture;
	Vector3 touchDrawPos = Vector3.zero;

	Vector2 axisValue = Vector2.zero;

	float drawSize;
	float maxDragDistance;
	public float dragDistanceRatio = 0.15f;
	float horXSize;

	Color _color = new Color(1f, 1f, 1f, 0.25f);
	Rect drawRect = new Rect();

	public Vector2 GetAxisValue() {
		return axisValue;
	}

	void Start () {
		// These sizes come from the screen height at Start; on a 1080-pixel-tall screen the knob
		// is 270 pixels and a full drag is 162 pixels.
		drawSize = Screen.height * 0.25f;
		maxDragDistance = Screen.height * dragDistanceRatio;
		horXSize = Screen.width * 0.39f;
	}

	void OnGUI() {
		if(!activeJoystick) return;

		GUI.color = _color;

		drawRect.x = firstPos.x - drawSize * 0.5f;
		// Touch positions measure y up from the bottom while GUI rects measure it down from the
		// top, so y is flipped against Screen.height.
		drawRect.y = Screen.height - firstPos.y - drawSize * 0.5f;
		// The base is drawn 10% larger than the knob, from the same corner offset.
		drawRect.width = drawSize * 1.1f;
		drawRect.height = drawSize * 1.1f;
		GUI.DrawTexture(drawRect, baseTexture);

		drawRect.x = touchDrawPos.x - drawSize * 0.5f;
		drawRect.y = Screen.height - touchDrawPos.y - drawSize * 0.5f;
		drawRect.width = drawSize;
		drawRect.height = drawSize;
		GUI.DrawTexture(drawRect, touchTexture);

		GUI.color = Color.white;
	}

	void Update() {
		TouchInput();
	}

	void MouseInput() {
		if(Input.GetMouseButtonDown(0)) {
			if(Input.mousePosition.x < horXSize) {
				firstPos = Input.mousePosition;
				lastPos = Input.mousePosition;
				activeJoystick = true;
				touchDrawPos = Input.mousePosition;
			}
		} 
		else if(Input.GetMouseButton(0)) {
			lastPos = Input.mousePosition;
			
			if(activeJoystick) {
				if(Input.mousePosition.x < horXSize + maxDragDistance) {
					touchDrawPos = Input.mousePosition;
					axisValue.x = Mathf.Clamp((lastPos.x - firstPos.x) / maxDragDistance, -1f, 1f);
					axisValue.y = Mathf.Clamp((lastPos.y - firstPos.y) / maxDragDistance, -1f, 1f);
				}
			}
		}
		else if(Input.GetMouseButtonUp(0)) {
			if(activeJoystick) {
				if(Input.mousePosition.x < horXSize) {
					activeJoystick = false;
					axisValue = Vector2.zero;
				}
			}
		}
	}

	void TouchInput() {
		foreach(Touch touch in Input.touches) {
			if(touch.phase == TouchPhase.Began) {
				// A new touch in the left zone takes over the anchor and the finger id, even while
				// another finger holds the joystick.
				if(touch.position.x < horXSize) {
					firstPos = touch.position;
					lastPos = touch.position;
					joystickFingerId = touch.fingerId;
					activeJoystick = true;
					touchDrawPos = touch.position;
				}
			} 
			if(touch.phase == TouchPhase.Moved) {
				lastPos = touch.position;

				if(activeJoystick) {
					// Drags further right than horXSize plus maxDragDistance are ignored, so the
					// last axis value stays in place.
					if(touch.position.x < horXSize + maxDragDistance) {
						touchDrawPos = touch.position;
						// Example: with maxDragDistance at 162, a drag 81 pixels right and 200 up
						// gives (0.5, 1).
						axisValue.x = Mathf.Clamp((lastPos.x - firstPos.x) / maxDragDistance, -1f, 1f);
						axisValue.y = Mathf.Clamp((lastPos.y - firstPos.y) / maxDragDistance, -1f, 1f);
					}
				}
			}
			if(touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				// Only the finger that claimed the joystick releases it; other fingers ending
				// leave it active.
				if(touch.fingerId == joystickFingerId) {
					activeJoystick = false;
					axisValue = Vector2.zero;
				}
			}
		}
	}
}
