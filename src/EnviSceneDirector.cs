/*
 * Cycles the environment theme as the player's virtual position grows. Each time the position
 * passes another million units, sceneIndex steps to the next theme, wrapping to 0 at the count
 * from GetMaxTheme, and a short coroutine tells the generator to switch pools. Start registers
 * Reset on the gameplay restart callback, after Awake has cached the gameplay instance.
 */
using UnityEngine;
using System.Collections;

public class EnviSceneDirector : MonoBehaviour {
	private const int CHANGE_ENVI_RANGE = 1000000;

	private KnightGameplay00 gameplayController;
	private int enviCharge;
	
	public EnvironmentGeneratorWithSwitcher environmentGenerator;

	private int MAX_STAGE {
		get {
			return gameplayController.GetMaxTheme();
		}
	}

	private bool isChanging = false;
	
	private int mSceneIndex;
	public int sceneIndex {
		get {
			return mSceneIndex;
		}

		set {
			if(mSceneIndex == value) {
				return;
			}

			// Values at or above MAX_STAGE wrap to 0, e.g. if GetMaxTheme returns 8, a value of 8
			// becomes 0.
			mSceneIndex = ( value >= MAX_STAGE ) ? ( 0 ) : ( value );
			StartCoroutine("CoChangeSceneIndex");
		}
	}

	private IEnumerator CoChangeSceneIndex() {
		// A request arriving while one is pending exits at once; the pending one applies whatever
		// mSceneIndex holds when its first 0.1 s wait ends.
		if(!isChanging) {
			isChanging = true;
			yield return new WaitForSeconds(0.1f);
			environmentGenerator.ChangeEnvironment(mSceneIndex);
			yield return new WaitForSeconds(0.1f);
			isChanging = false;
		}
	}

	private IEnumerator CoUpdate() {
		while(true) {
			if(gameplayController.GetVPos() > enviCharge) {
				// The threshold moves by one range per crossing: 1,000,000, then 2,000,000, and so
				// on.
				enviCharge += CHANGE_ENVI_RANGE;
				sceneIndex = (sceneIndex+1 >= MAX_STAGE) ? (0) : (sceneIndex+1);
			}
			yield return null;
		}
	}
	
	private void Initialize() {
		gameplayController = KnightGameplay00.Instance;
		mSceneIndex = 0;
		enviCharge = CHANGE_ENVI_RANGE;
		isChanging = false;
	}
	
	public void Reset() {
		// Zeroing the cursor before the generator's Reset, which subtracts 30, restarts spawning
		// 30 units behind the origin.
		environmentGenerator.ResetCumulativeSpawnPos();
		environmentGenerator.Reset(0, false);
		isChanging = false;
		mSceneIndex = 0;
		enviCharge = CHANGE_ENVI_RANGE;
		StopCoroutine("CoChangeSceneIndex");
	}
	
	private void Setup() {
		gameplayController.restartCallback += Reset;
		environmentGenerator.Setup();
	}
	
	void Awake() {
		Initialize();
	}
	
	void Start () {
		Setup();
	}
	
	void OOnGUI() {}
}
