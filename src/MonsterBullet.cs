/*
 * A pooled projectile that travels toward the player. Each time it is enabled it resets its
 * lifetime. After 0.05 seconds it aims at the player's current position, flattened to horizontal
 * when isHorizontal is set. It moves only during Play and returns itself to GeneralPool once
 * lifeTime seconds of play have passed.
 */
using UnityEngine;

public class MonsterBullet : MonoBehaviour {
	public float speed = 10f;
	public int damage = 1;
	public Vector3 direction = Vector3.zero;
	public float lifeTime = 0.5f;
	float timePos = 0;

	[HideInInspector]
	public Transform playerTran;

	Transform _tran;
	public bool isHorizontal = true;

	GameplayDirector mDirector;

	void Awake() {
		_tran = transform;
	}

	void OnEnable() {
		if(playerTran == null) {
			playerTran = GameObject.FindGameObjectWithTag("Player").transform;
		}
		if(mDirector == null) {
			mDirector = GameplayDirector.controller;
		}
		timePos = 0f;
		Invoke("Setup", 0.05f);
	}

	void Setup() {
		direction = playerTran.position - _tran.position;
		direction.Normalize();
		// Zeroing y after normalizing shortens the vector, so a horizontal bullet aimed at a
		// higher or lower player travels slower than speed.
		if(isHorizontal) direction.y = 0;

		timePos = 0f;
	}

	void Update () {
		if(mDirector.gameState != GameplayDirector.GameState.Play) return;

		_tran.position += direction * speed * Time.deltaTime;
		timePos += Time.deltaTime;

		if(timePos > lifeTime) {
			GeneralPool.Instance.RecycleObjectToPool(gameObject);
		}
	}
}
