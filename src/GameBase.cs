/*
 * Game versions, used as ScoreManager indices; ScoreManager has one slot, so Version_03 is 0.
 */
public class GameBase {
	public enum GameVersion {
		Version_03,
	}
}
