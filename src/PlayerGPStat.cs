/*
 * A lazily created singleton that holds the player's combat numbers; berserk doubles both attack
 * speed and attack power.
 */
using UnityEngine;

public class PlayerGPStat {
	public bool isBerserk = false;

	public int agi = 2; // Attack speed
	public int str = 10; // strength
	
	public int petMeleeAttackPower = 1;
	public int petRangeAttackPower = 1;

	public float petAttackInterval = 0.5f;

	public float petSightSqrDistance = 5 * 5;

	static PlayerGPStat _instance = null;
	public static PlayerGPStat sharedInstance {
		get {
			if(_instance == null) _instance = new PlayerGPStat();
			return _instance;
		}
	}

	public float GetASPD() {
		// agi 2 gives 2 attacks per second, or 4 in berserk, which GetAttackInterval turns into
		// 0.5 and 0.25 seconds.
		return agi * (isBerserk ? 2f : 1f);
	}

	public float GetAttackInterval() {
		return 1f / GetASPD();
	}

	public int GetAttackPower() {
		return isBerserk ? 2 : 1;
	}
}
