/*
 * The player's twin of MonsterMovementController. While the director plays, leftKey and rightKey
 * walk along z on the CharacterController (faster while rushing) with gravity. downKey is the
 * crouch command, attackKey the sword's request flag, and BounceOff pushes the player as it does
 * a monster. GetFaceDirection is true while facing +z, after a walk to the right; the player turns
 * to face that way.
 */
using UnityEngine;
using System.Collections;

public class MovementController : MonoBehaviour {
	public CharacterController myCharacterController;
	public bool leftKey = false;
	public bool rightKey = false;
	public bool downKey = false;
	public bool attackKey = false;
	public bool isRushing = false;
	public float walkSpeed = 8f;
	public float rushSpeed = 14f;
	public float gravity = -30f;

	private Vector3 moveVector;
	private float vY;
	private bool faceDirection = true;
	private float bounceForce;

	public bool croachCommand {
		get { return downKey; }
	}

	public bool GetFaceDirection() {
		return faceDirection;
	}

	private void Update() {
		if (GameplayDirector.controller.gameState != GameplayDirector.GameState.Play) {
			return;
		}
		float speed = (isRushing ? rushSpeed : walkSpeed) * Time.deltaTime;
		if (rightKey) {
			faceDirection = true;
			moveVector.z += speed;
		} else if (leftKey) {
			faceDirection = false;
			moveVector.z -= speed;
		}
		transform.localRotation = Quaternion.Euler(0f, faceDirection ? 0f : 180f, 0f);
		vY = myCharacterController.isGrounded ? 0f : vY + gravity * Time.deltaTime;
		moveVector.y += vY * Time.deltaTime;
		myCharacterController.Move(moveVector);
		moveVector = Vector3.zero;
	}

	public void BounceOff(float force, bool direction, float damping = 10) {
		StartCoroutine(CoBounceOff(force, direction, damping));
	}

	private IEnumerator CoBounceOff(float force, bool direction, float damping) {
		bounceForce = force;
		while (bounceForce > 0.05f) {
			moveVector.z += bounceForce * Time.deltaTime * (direction ? 1 : -1);
			bounceForce = Mathf.Lerp(bounceForce, 0, Time.deltaTime * damping);
			yield return null;
		}
	}
}
