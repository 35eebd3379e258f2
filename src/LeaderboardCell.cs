/*
 * One leaderboard row that shows a name, a score and a picture, with defaultTex used when no
 * picture is given.
 */
using UnityEngine;

public class LeaderboardCell : MonoBehaviour {
	public GameObject obj;
	public UITexture imageView;
	public UILabel nameLabel;
	public UILabel scoreLabel;

	public Texture defaultTex;

	public void SetCell (string name, int score, Texture tex = null) {
		// Names longer than 15 characters are cut to their first 15.
		if(name.Length > 15) { name = name.Substring(0, 15); }
		nameLabel.text = name;

		SetScore(score);

		imageView.mainTexture = tex == null ? defaultTex : tex;
	}

	public void SetScore (int score) {
		// A negative score is drawn as "-", which is how friend rows look before their score
		// arrives.
		scoreLabel.text = score < 0 ? "-" : score.ToString();
	}

	public void SetObjActive (bool isActive) {
		obj.SetActive(isActive);
	}
} // class
