/*
 * Lazily created singleton that keeps the round's scores and best scores, with only index 0
 * available, and reports each add or subtract to optional callbacks.
 */
using UnityEngine;

public class ScoreManager {
	public delegate void ActionCallbackWithIndex(int amount);

	private const int MAX_SCORE_INDEX = 1;
	public ActionCallbackWithIndex addScoreCallback;
	public ActionCallbackWithIndex subtractScoreCallback;

	private int[] scores;
	private int[] bestScores;

	private static ScoreManager _instance;
	public ScoreManager() {
		scores = new int[MAX_SCORE_INDEX];
		bestScores = new int[MAX_SCORE_INDEX];
		for(int i=0; i<bestScores.Length; i++) {
			// −1 lets even a zero score count as a new record until a best is set.
			bestScores[i] = -1;
		}
	}

	public static ScoreManager instance {
		get {
			if(_instance == null) {
				_instance = new ScoreManager();
			}
			return _instance;
		}
	}
	
	public int GetScore(int index) {
		return scores[index];
	}
	
	public int GetBestScore(int index) {
		return bestScores[index];
	}

	public void SetBestScore(int index, int _value) {
		bestScores[index] = _value;
	}

	public bool CheckIfNewRecord(int index) {
		return scores[index] > bestScores[index];
	}
	
	public void UpdateNewRecord(int index) {
		if(scores[index] > bestScores[index]) {
			bestScores[index] = scores[index];
		}
	}

	public void ResetRound() {
		for(int i=0; i<scores.Length; i++) {
			scores[i] = 0;
		}
	}

	public void AddScore(int index, int amount, int multiplier = 1) {
		// The callback gets the unmultiplied amount: AddScore(0, 5, 3) adds 15 but reports 5.
		scores[index] += amount * multiplier;
		if(addScoreCallback != null) {
			addScoreCallback(amount);
		}
	}

	public void SubtractScore(int index, int amount) {
		scores[index] -= amount;
		// The score floors at zero, yet the callback still receives the full requested amount.
		if(scores[index] < 0) {
			scores[index] = 0;
		}

		if(subtractScoreCallback != null) {
			subtractScoreCallback(amount);
		}
	}
}
