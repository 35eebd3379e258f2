/*
 * Drives the companion pet as a chain of coroutines: it hovers at a tripod point, scans the
 * spawner's monster list for the nearest monster in range, lerps in to land one melee hit, then
 * flies back and hovers again. Each stage stops all coroutines before it starts the next, so only
 * one stage moves the transform at a time. Showing or unfreezing restarts the chain, and freezing
 * stops it. Every update turns the model toward its z movement, resizes the debug scan area and
 * writes the stage and target into two labels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PetController : AdventureModeUpdate {
	public static PetController controller;

	public Transform scanArea;
	/// <summary>
	/// Index 0 shows the current stage and index 1 the current target, so at least two labels are
	/// needed.
	/// </summary>
	public TextMesh[] statusLabels;

	public MonsterModelController modelController;

	Transform tripod;
	MonsterSpawner monsterSpawner;
	Transform _tran;


	/// <summary>
	/// This is the list the spawner returns, and every scan pass reads it live; null entries are
	/// skipped.
	/// </summary>
	List<GameObject> monsterListPointer;
	public Collider hitCollider;
	public float waveAmplitude = 0.25f;
	public float waveDuration = 1f;
	/// <summary>
	/// Time since the hover target last flipped; waveDistance is the current vertical offset,
	/// either plus or minus waveAmplitude.
	/// </summary>
	float waveTimePos;
	public float waveDistance;

	/// <summary>
	/// The scan result is shared with the attack coroutine and the label, and minEnemyDistance
	/// holds its squared distance.
	/// </summary>
	Transform enemyDetected = null;
	float minEnemyDistance = float.MaxValue;
	float enemySqrDistance;
	Vector3 diffPos = Vector3.zero;

	public float flyBackSpeed = 5f;

	float oldPosZ;

	float enemyAttackInterval{
		get{
			return PlayerGPStat.sharedInstance.petAttackInterval;
		}
	}
	/// <summary>
	/// A squared distance, compared directly against sqrMagnitude values without taking a square
	/// root.
	/// </summary>
	public float scanEnemyDistance {
		get {
			return PlayerGPStat.sharedInstance.petSightSqrDistance;
		}
	}
	public int attackPower{
		get{
			return PlayerGPStat.sharedInstance.petMeleeAttackPower;
		}
	}
	protected override void OnFreeze () {
		base.OnFreeze ();
		StopAllCoroutines ();
		statusLabels [0].text = "Freeze";
	}
	protected override void OnUnFreeze () {
		base.OnUnFreeze ();
		StopAllCoroutines ();
		if (mIsShow) {
			StartCoroutine ("CoStayInTripod");
		}
	}

	bool mIsShow;

	public bool isShow {
		get {
			return mIsShow;
		}
		// The setter always activates the object first. Showing teleports the pet to the hide
		// point so it visibly flies down to the tripod, and hiding flies it to the hide point,
		// where it deactivates.
		set {
			mIsShow = value;
			StopAllCoroutines ();
			_tran.gameObject.SetActive (true);
			if (mIsShow) {
				_tran.position = GetHidePos ();
				StartCoroutine ("CoStayInTripod");
			} else {
				statusLabels [0].text = "Hiding";
				StartCoroutine (CoMoveToPos (GetHidePos()));
			}
		}
	}

	void HideImmediately () {
		statusLabels [0].text = "Hide";
		mIsShow = false;
		StopAllCoroutines ();
		_tran.gameObject.SetActive (false);
	}
		
	Vector3 GetHidePos () {
		// Example: a tripod at (0,2,30) gives a hide point of (0,12,5).
		return tripod.position + Vector3.up*10 - Vector3.forward*25;
	}



	IEnumerator CoMoveToPos (Vector3 targetPos) {
		statusLabels [0].text = "Move to pos";
		modelController.myEmotion = MonsterModelController.Emotion.Happy;
		diffPos = targetPos - _tran.position;
		while (diffPos.sqrMagnitude > 1) {
			diffPos = targetPos - _tran.position;
			// Lerping by a fixed fraction of the remaining gap gives an eased approach, about 2.5%
			// per frame at 60 fps, so the loop waits for the 1-unit threshold rather than the
			// exact point.
			_tran.position = Vector3.Lerp (_tran.position,targetPos,Time.deltaTime*1.5f);
			yield return null;
		}
		_tran.gameObject.SetActive (false);
	}

	IEnumerator CoStayInTripod () {
		statusLabels [0].text = "Standby";
		modelController.myEmotion = MonsterModelController.Emotion.Meh;
		StartCoroutine ("CoScanForEnemy");
		waveDistance = waveAmplitude;
		while (true) {
			waveTimePos += Time.deltaTime;
			if (waveTimePos > waveDuration) {
				waveTimePos = 0;
				// With an amplitude of 0.25 and a duration of 1, the target flips between 0.25
				// above and 0.25 below the tripod every second, and the lerp smooths this into a
				// bob.
				waveDistance = waveDistance > 0 ? -waveAmplitude : waveAmplitude;
			}
			_tran.position = Vector3.Lerp (_tran.position,tripod.position + Vector3.up * waveDistance,Time.deltaTime*2.5f);
			yield return null;
		}

	}
	IEnumerator CoScanForEnemy () {
		statusLabels [0].text = "Scanning...";
		// The first wait spaces attacks at least one interval apart, and later passes repeat at
		// half the interval.
		yield return new WaitForSeconds (enemyAttackInterval);
		// These are reset only once, so the target is the closest in-range monster of the first
		// pass that finds any.
		minEnemyDistance = float.MaxValue;
		enemyDetected = null;
		GameObject enemyGO=null;

		while (enemyDetected == null) {
			for (int i = 0; i < monsterListPointer.Count; i++) {
				enemyGO = monsterListPointer [i];
				if (enemyGO == null) {
					continue;
				}
				enemySqrDistance = (enemyGO.transform.position - _tran.position).sqrMagnitude;
				if (enemySqrDistance > scanEnemyDistance) {
					continue;
				}
				if (enemySqrDistance < minEnemyDistance) {
					minEnemyDistance = enemySqrDistance;
					enemyDetected = enemyGO.transform;
				}

			}
			yield return new WaitForSeconds (enemyAttackInterval * 0.5f);
		}
		// Stops the hover coroutine so it no longer pulls the pet toward the tripod during the
		// attack.
		StopAllCoroutines ();
		StartCoroutine ("CoAttackEnemyMelee");
	}

	IEnumerator CoAttackEnemyMelee () {
		statusLabels [0].text = "Attacking";
		modelController.myEmotion = MonsterModelController.Emotion.Angry;
		hitCollider.enabled = true;



		// The loop also ends if the target is destroyed, because a destroyed Unity object compares
		// equal to null.
		while (enemyDetected != null) {
			diffPos = enemyDetected.position - _tran.position;
			// Within 1 unit the hit lands once through the monster's hit collider, and the pet
			// turns back.
			if (diffPos.sqrMagnitude < 1) {
				MonsterHitCollider monsterHit = enemyDetected.GetComponentInChildren<MonsterHitCollider> ();
				if (monsterHit != null) {
					monsterHit.ReceiveDamage (attackPower,_tran.position, false);
				}
				break;
			}
			_tran.position = Vector3.Lerp (_tran.position,enemyDetected.position, Time.deltaTime*flyBackSpeed);
			yield return null;
		}
		hitCollider.enabled = false;
		StopAllCoroutines ();
		StartCoroutine ("CoFlyBackToTripod");
	}

	IEnumerator CoFlyBackToTripod () {
		statusLabels [0].text = "Retreat";
		modelController.myEmotion = MonsterModelController.Emotion.Happy;
		diffPos = tripod.position - _tran.position;
		// The pet returns to hovering within 2 units (4 squared), and the hover lerp covers the
		// rest of the gap.
		while (diffPos.sqrMagnitude > 4) {
			diffPos = tripod.position - _tran.position;
			_tran.position = Vector3.Lerp (_tran.position,tripod.position, Time.deltaTime*flyBackSpeed);
			yield return null;
		}
		StopAllCoroutines ();
		StartCoroutine ("CoStayInTripod");
	}

	void UpdateTurnFace () {
		// True when the pet has moved toward lower z since the last frame.
		modelController.faceDirection = _tran.position.z < oldPosZ;
		oldPosZ = _tran.position.z;
	}


	void UpdateScanArea () {
		if (!GP_DeveloperConsole.controller.isShow) {
			return;
		}
		// The square root of the squared range gives the radius, doubled to a diameter: a squared
		// range of 100 gives a plane 20 units wide.
		float length = Mathf.Sqrt (scanEnemyDistance)*2;
		scanArea.localScale = Vector3.right* length + Vector3.up*0.1f+ Vector3.forward * length;

	}

	void UpdateEnemyLabel () {
		if (enemyDetected==null) {
			statusLabels [1].text = "[Not Detected]";
		} else {
			statusLabels [1].text = "[ " + enemyDetected.name + " ]";
		}
	}

	#region engine callback
	void Awake () {
		controller = this;
		_tran = transform;
		oldPosZ = _tran.position.z;
		updateDelegate = this.MainUpdate;
	}

	void Start () {
		tripod = MonoPointerHub.controller.GetTran ("TripodPet");
		monsterSpawner = MonoPointerHub.controller.GetTran ("MonsterSpawner").GetComponent<MonsterSpawner> ();
		// Without both scene references the pet disables itself and never sets initialized.
		if (tripod == null || monsterSpawner == null) {
			JalratraDebug.Log ("Unassign monsterSpawner,tripod");
			enabled = false;
			return;
		}
		monsterListPointer = monsterSpawner.GetMonsterList ();
		// The pet starts hidden and inactive until isShow is set.
		HideImmediately ();

		GP_DeveloperConsole.controller.SetSlider (2,true,"Pet Delay",PlayerGPStat.sharedInstance.petAttackInterval,PlayerGPStat.sharedInstance.petAttackInterval);
		GP_DeveloperConsole.controller.SetSlider (1,true,"Pet Range",PlayerGPStat.sharedInstance.petSightSqrDistance*0.01f,PlayerGPStat.sharedInstance.petSightSqrDistance);

		initialized = true;
	}


	protected override void MainUpdate () {
		UpdateTurnFace ();
		UpdateScanArea ();
		UpdateEnemyLabel ();
	}

	void OnGUI () {
		// Runs on every GUI event, copying the slider values into the shared stats so tuning takes
		// effect at once. This slider works in hundredths of the squared range, so a value of 1
		// means 100.
		PlayerGPStat.sharedInstance.petSightSqrDistance = GP_DeveloperConsole.controller.GetSliderValue (1)*100;
		GP_DeveloperConsole.controller.SetSlider (1,true,"Pet Range",PlayerGPStat.sharedInstance.petSightSqrDistance*0.01f,PlayerGPStat.sharedInstance.petSightSqrDistance);

		PlayerGPStat.sharedInstance.petAttackInterval = GP_DeveloperConsole.controller.GetSliderValue (2);
		GP_DeveloperConsole.controller.SetSlider (2,true,"Pet Delay",PlayerGPStat.sharedInstance.petAttackInterval,PlayerGPStat.sharedInstance.petAttackInterval);
	}
	#endregion

}
