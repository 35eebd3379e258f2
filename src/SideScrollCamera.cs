/*
 * Each late frame in the Play, ResultWin and ResultLose states, eases the main camera along z so it leads the
 * player by range in the direction the player faces. Both the main camera and an isometric camera
 * also rise and fall with the player's height above a baseline. Start looks up the player and its
 * movement controller and records both cameras' starting heights, which serve as the base for the
 * height offset. LateUpdate runs after movement, so the cameras chase the position the player
 * reached this frame.
 */
using UnityEngine;

public class SideScrollCamera : MonoBehaviour {
	private const float THRESHOLD = 0.05f;
	/// <summary>
	/// Player height at which both cameras sit at their recorded starting heights.
	/// </summary>
	private const float DEFAULT_PLAYER_Y = 4f;
	/// <summary>
	/// Lowest height offset allowed, so the cameras drop only slightly below their starting
	/// heights.
	/// </summary>
	private const float MIN_PLAYER_Y = -0.2f;

	private GameplayDirector mDirector;
	Transform _target;//the character
	public Transform _camera;//the camera
	public Transform _isoCamera;//the isometric camera
	MovementController _movementController;
	private float diff;
	public float range = 3.5f; //the area from the player where it will follow
	public float damping = 1.5f; //this is the transition where the camera goes to the target
	
	//the vectors needed in the calculations
	Vector3 targetCamPos = Vector3.zero;
	Vector3 targetCamPos2 = Vector3.zero;

	private float initCameraY = 3.5f;
	private float initCameraY2 = 3.5f;
	public float heightMultiplier = 0.5f;
	public float heightMultiplier2 = 2.5f;
	
	// Use this for initialization
	void Start () {
		_target = MonoPointerHub.controller.GetTran("PlayerTran");
		if(_target != null) _movementController = _target.GetComponent<MovementController>();

		if(_movementController == null || _target == null) {
			JalratraDebug.Log("Unassign Target");
			enabled = false;
			return;
		}

		// Starting heights become the base that the height offset is added to each frame.
		initCameraY = _camera.position.y;
		initCameraY2 = _isoCamera.position.y;

		targetCamPos = _camera.position;
		
		mDirector = GameplayDirector.controller;
	}

	/// <summary>
	/// Dead-zone follow: the target z changes only once the player is more than range from the
	/// camera, and then it sits exactly range behind or ahead of the player.
	/// </summary>
	void UpdateUsingRange(){
		diff = _target.position.z - _camera.position.z; // calculating the difference in the z position of the target and the cameras z position
		
		//checking if the target crosses the range it has on the camera
		//if it crosses then the z position of the camera will be lerped according the the target
		//the y position of the camera is constant here
		if(diff > range) {
			targetCamPos = Vector3.up * _camera.position.y + Vector3.right * _camera.position.x + Vector3.forward * (_target.position.z + range);
		}
		else if(diff < -range) {
			targetCamPos = Vector3.up * _camera.position.y + Vector3.right * _camera.position.x + Vector3.forward * (_target.position.z - range);
		}
		
		//the lerping part
		_camera.position = Vector3.Lerp(_camera.position,targetCamPos, damping * Time.deltaTime);
	}
	
	void UpdateUsingFaceDirection(){
		// Example: player y 6 gives 2, so the main camera aims at initCameraY + 1 with the default
		// multiplier 0.5; player y 2 gives -2, which is clamped to -0.2.
		diff = Mathf.Max(_target.position.y - DEFAULT_PLAYER_Y, MIN_PLAYER_Y);
		targetCamPos = Vector3.up * (initCameraY + diff * heightMultiplier) 
				+ Vector3.right * _camera.position.x 
				+ Vector3.forward * (_target.position.z + (_movementController.GetFaceDirection() ? range : -range));
		
		// The isometric camera rises heightMultiplier2 × heightMultiplier per unit, 1.25 with the
		// defaults, and keeps its own x and z.
		targetCamPos2 = Vector3.up * (initCameraY2 + diff * (heightMultiplier2 * heightMultiplier))
				+ Vector3.right * _isoCamera.position.x 
				+ Vector3.forward * _isoCamera.position.z;
		
		// Lerping by damping × deltaTime each frame is exponential easing: with damping 1.5 at 60
		// fps, each frame closes about 2.5% of the remaining gap.
		_isoCamera.position = Vector3.Lerp(_isoCamera.position, targetCamPos2, damping * Time.deltaTime);
		_camera.position = Vector3.Lerp(_camera.position, targetCamPos, damping * Time.deltaTime);
	}

	//the update function will be called every frame 
	void LateUpdate () {
		// Outside the Play, ResultWin and ResultLose states both cameras hold still.
		if(mDirector.gameState != GameplayDirector.GameState.Play && mDirector.gameState != GameplayDirector.GameState.ResultLose && mDirector.gameState != GameplayDirector.GameState.ResultWin){
			return;
		}
		
		UpdateUsingFaceDirection();
	}
}
