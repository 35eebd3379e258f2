using UnityEngine;

public class EventAbstract {
	public static void Register() {}
}

// ---------------------------------------------------------------------------- //

public class EventSubmitScore : EventAbstract {
	public static new void Register() {}

	private static bool SaveHighScore(int score) {
		int highscore =  VirtualCurrency.instance.GetCurrency(0);
		if (score > highscore) {
			VirtualCurrency.instance.SetCurrency(0, score);
			return true;
		}
		
		// not a new high score
		return false;
	}
}
