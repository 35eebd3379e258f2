/*
 * Holds per-stage counters, reset at construction, with hp starting at maxHP.
 */
using UnityEngine;

public class PlayerStageStat {
	public int monsterKilled = 0;

	public int combo;

	public int hp;
	public int maxHP = 100;
		
	public PlayerStageStat() {
		ResetStageStat();
	}

	void ResetStageStat() {
		hp = maxHP;
		monsterKilled = 0;
		combo = 0;
	}

	public bool DecreaseHPThenDie(int amount) {
		hp -= amount;
		// hp is clamped at zero and true reports death; for example, 5 hp minus 8 leaves 0 and
		// returns true.
		if(hp <= 0) {
			hp = 0;
			return true;
		}
		return false;
	}
}
