/*
 * Tracks kill combos and a timed berserk mode for the current stage. The first kill reported
 * through CheckCombo starts a CoCheckCombo window. Each later kill inside that window resets its
 * timer, raises stageStat.combo and replays the label animation. Every third combo either starts
 * CoBerserk or restarts the berserk timer if it is already running. Both timers advance only while
 * GameplayDirector is in Play, and OnGUI shows how much of each is left on developer console bars
 * 1 and 2.
 */
using UnityEngine;
using System.Collections;

public class ComboController : MonoBehaviour {
	public static ComboController controller;

	float comboDuration = 5f, comboTimePos = 0f;
	[HideInInspector] public bool detectCombo = false;

	int comboAmountForBerserk = 3;
	public float berserkDuration = 5f;
	float berserkTimePos = 0f;
	public GameObject berserkParticle, startBerserkParticle;

	public TextMesh comboLabel;

	GameplayDirector mDirector;

	/// <summary>
	/// Reads through GameplayDirector.controller on every access, so it always refers to the
	/// director's current stats object.
	/// </summary>
	PlayerStageStat stageStat { get { return GameplayDirector.controller.stageStat; } }

	void Awake() {
		controller = this;
	}

	void Start () {
		comboLabel.transform.localScale = Vector3.zero;
		mDirector = GameplayDirector.controller;
	}

	void OnGUI() {
		GP_DeveloperConsole.controller.SetBar(1, detectCombo, 1f - comboTimePos / comboDuration, "Combo");
		GP_DeveloperConsole.controller.SetBar(2, PlayerGPStat.sharedInstance.isBerserk, 1f - berserkTimePos / berserkDuration, "Berserk");
	}

	public void CheckCombo() {
		// When a window is open, this resets it; when none is open, the new CoCheckCombo gets a
		// full comboDuration.
		comboTimePos = 0f;
		if(detectCombo) {
			stageStat.combo ++;
			// With comboAmountForBerserk at 3, combos 3, 6, 9 and so on trigger berserk; a chain
			// starts at 1, so the third kill is the first trigger.
			if(stageStat.combo % comboAmountForBerserk == 0 && comboAmountForBerserk > 0) {
				if(PlayerGPStat.sharedInstance.isBerserk) {
					berserkTimePos = 0f;
				} else {
					StartCoroutine("CoBerserk");
				}
			}

			// Stopping by name first restarts the animation from zero scale, so two copies never
			// drive the label at once.
			StopCoroutine("CoAnimateComboLabel");
			StartCoroutine("CoAnimateComboLabel");
		} else {
			stageStat.combo = 1;
			StartCoroutine("CoCheckCombo");
		}
	}
	public void FinishCombo() {
		stageStat.combo = 0;
	}

	IEnumerator CoBerserk() {
		PlayerGPStat.sharedInstance.isBerserk = true;
		berserkParticle.SetActive(true);
		CreateBerserkParticle();

		berserkTimePos = 0f;
		// Any non-Play state holds the timer, so with berserkDuration at 5 the effect lasts five
		// seconds of play time.
		while(berserkTimePos < berserkDuration) {
			if(mDirector.gameState != GameplayDirector.GameState.Play) {
				yield return null;
			} else {
				berserkTimePos += Time.deltaTime;
				yield return null;
			}
		}

		PlayerGPStat.sharedInstance.isBerserk = false;
		berserkParticle.SetActive(false);
	}

	void CreateBerserkParticle() {
		// The one-shot burst spawns one unit below the looping berserk particle, follows it as a
		// child and is destroyed after one second.
		GameObject particle = Instantiate(startBerserkParticle, berserkParticle.transform.position - Vector3.up, startBerserkParticle.transform.rotation) as GameObject;
		particle.transform.parent = berserkParticle.transform;
		Destroy(particle, 1f);
	}

	IEnumerator CoAnimateComboLabel() {
		comboLabel.text = "Combo " + stageStat.combo;

		comboLabel.transform.localScale = Vector3.zero;
		comboLabel.color = Color.red * 0.5f + Color.yellow * 0.5f;
		float timePos = 0f;
		float duration = 0.5f;
		while(timePos < duration) {
			// Lerping by deltaTime*20 eases toward full size without landing on it exactly, which
			// is why the scale is snapped to Vector3.one afterwards.
			comboLabel.transform.localScale = Vector3.Lerp(comboLabel.transform.localScale, Vector3.one, Time.deltaTime * 20f);
			timePos += Time.deltaTime;
			yield return null;
		} 

		timePos = 0f;

		comboLabel.transform.localScale = Vector3.one;

		// Holds the label at full size for 0.5 seconds, then squashes it vertically over another
		// 0.5 seconds.
		yield return new WaitForSeconds(duration);

		float scaleY = 1f;
		while(timePos < duration) {
			scaleY = Mathf.Lerp(scaleY, 0f, Time.deltaTime * 20f);
			comboLabel.transform.localScale = new Vector3(1f, scaleY, 1f);
			timePos += Time.deltaTime;
			yield return null;
		}

		comboLabel.transform.localScale = Vector3.zero;
	}

	IEnumerator CoCheckCombo() {
		detectCombo = true;
		while(comboTimePos < comboDuration) {
			if(mDirector.gameState != GameplayDirector.GameState.Play) {
				yield return null;
			} else {
				comboTimePos += Time.deltaTime;
				yield return null;
			}
		}
		// Clearing detectCombo makes the next kill start a fresh chain at combo 1.
		detectCombo = false;
		FinishCombo();
	}

	public void IncreaseMonsterKilled() {
		stageStat.monsterKilled ++;
	}

}
