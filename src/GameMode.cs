/*
 * Game modes, used as ScoreManager indices; ScoreManager has one slot, so NORMAL is 0.
 */
public class GameMode {
	public enum MODE {
		NORMAL,
	}
}
