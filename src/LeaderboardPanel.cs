/*
 * Holds the leaderboard root and its rows. The close button hides the panel, Awake starts it
 * hidden, and DeactivateAllCells blanks every row before a refill.
 */
using UnityEngine;

public class LeaderboardPanel : MonoBehaviour {
	public GameObject obj;
	public LeaderboardCell[] cells;
	public Jalratra_NGUIButton closeButton;

	public void Show () {
		obj.SetActive(true);
	}

	public void Hide () {
		obj.SetActive(false);
	}

	public void DeactivateAllCells () {
		for(int i = 0; i < cells.Length; i ++) {
			cells[i].SetObjActive(false);
		}
	}

	void Awake () {
		closeButton.mouseDownDelegate = delegate() { Hide(); };

		Hide();
	}
} // class
