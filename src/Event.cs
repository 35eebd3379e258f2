/*
 * Keeps a best score in the HSCORE virtual-currency slot, replacing it only when a submitted score
 * beats it.
 */
using UnityEngine;

public class EventAbstract {
	public static void Register() {}
}

// ---------------------------------------------------------------------------- //

public class EventSubmitScore : EventAbstract {
	public static new void Register() {}

	private static bool SaveHighScore(int score) {
		int highscore =  VirtualCurrency.instance.GetCurrency((int)VCType.HSCORE);
		// Only a strictly greater score is stored; an equal score leaves the record and returns
		// false.
		if (score > highscore) {
			VirtualCurrency.instance.SetCurrency((int)VCType.HSCORE, score);
			return true;
		}
		
		// not a new high score
		return false;
	}
}
