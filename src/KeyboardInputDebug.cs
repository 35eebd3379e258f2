/*
 * Quits the application on Escape. It marks itself initialized only after it finds the player's
 * MovementController; if none is found it disables itself, so preload skips it.
 */
using UnityEngine;

public class KeyboardInputDebug : AdventureModeUpdate {
	MovementController movementController;

	void Awake() {
		updateDelegate = MainUpdate;
	}
	
	void Start () {
		movementController = MonoPointerHub.controller.GetTran("PlayerTran").GetComponent<MovementController>();
		if(movementController == null) {
			JalratraDebug.Log("Unassign movementController");
			enabled = false;
			return;
		}

		initialized = true;
	}
	
	protected override void MainUpdate() {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}
	}
}
