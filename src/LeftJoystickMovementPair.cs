/*
 * Turns the left virtual joystick's axis into the player's MovementController key flags each
 * frame. Pulling down past -0.4 means crouch and clears both directions. Otherwise, x beyond
 * THRESHOLD picks right or left, and x beyond RUSH_THRESHOLD also sets rushing.
 */
using UnityEngine;

public class LeftJoystickMovementPair : MonoBehaviour {
	MovementController movementController;
	public LeftVirtualJoystick joystick;

	public float THRESHOLD = 0.1f;
	public float RUSH_THRESHOLD = 0.99f;

	void Start () {
		movementController = MonoPointerHub.controller.GetTran("PlayerTran").GetComponent<MovementController>();
		
		if(movementController == null) {
			JalratraDebug.Log("Unassign movementController");
			enabled = false;
			return;
		}
	}
	
	void Update () {
		// Down wins over sideways input, so a drag of (0.8, -0.6) crouches without moving
		// sideways.
		if(joystick.GetAxisValue().y < -0.4f) {
			movementController.downKey = true;
			movementController.leftKey = false;
			movementController.rightKey = false;
		}
		else {
			movementController.downKey = false;
			if(joystick.GetAxisValue().x > THRESHOLD) {
				movementController.leftKey = false;
				movementController.rightKey = true;

				// With RUSH_THRESHOLD at 0.99, the stick must be dragged almost to its clamped
				// limit of 1 to rush.
				movementController.isRushing = joystick.GetAxisValue().x > RUSH_THRESHOLD;
			}
			else if(joystick.GetAxisValue().x < -THRESHOLD) {
				movementController.leftKey = true;
				movementController.rightKey = false;

				movementController.isRushing = joystick.GetAxisValue().x < -RUSH_THRESHOLD;
			}
			else {
				movementController.leftKey = false;
				movementController.rightKey = false;
			}

		}

	}
}
