/*
 * Owns the gameplay state and the preload sequence. Setting gameState freezes every
 * AdventureModeUpdate and disables every listed Animator, unless the state is Play or one of the
 * results. On Start it enters Preload, shows the loading UI and disables the console. It then
 * polls every 0.1 seconds until each active, enabled adventure component reports IsInitialized.
 * After that, PreloadFinish registers keys 1 to 3 for switching state, switches to Play and
 * restores the UI.
 */
using UnityEngine;
using System.Collections;

public class GameplayDirector : MonoBehaviour {
	public static GameplayDirector controller;

	public enum GameState {
		None = -1,
		Preload = 0,
		Play = 1,
		Pause = 2,
		ResultWin = 3,
		ResultLose = 4
	}
	GameState mGameState = GameState.None;
	public GameState gameState {
		get {
			return mGameState;
		}
		set {
			mGameState = value;
			// ResultWin and ResultLose keep components running, so only None, Preload and Pause
			// freeze them.
			bool isFreeze = mGameState != GameState.Play && mGameState != GameState.ResultWin && mGameState != GameState.ResultLose;
			for(int i=0; i<adventureComponents.Length; i++) {
				adventureComponents[i].isFreeze = isFreeze;
			}
			for(int i=0; i<animators.Length; i++) {
				animators[i].enabled = !isFreeze;
			}
		}
	}

	public AdventureModeUpdate[] adventureComponents;
	public Animator[] animators;
	public LoadingUI loadingUI;
	public GP_DeveloperConsole devConsole;

	float cacheBeginPreloadTime = 0f;

	void Awake() {
		controller = this;
	}

	void Start () {
		StartCoroutine("CoWaitForPreload");
	}

	void StartPreload() {
		JalratraDebug.Log("StartPreload");

		cacheBeginPreloadTime = Time.time;
		gameState = GameState.Preload;
		loadingUI.Show("Loading...0.00%");
		devConsole.enabled = false;
	}

	public PlayerStageStat stageStat = new PlayerStageStat();
	IEnumerator CoWaitForPreload() {
		StartPreload();

		bool finish = false;
		while(!finish) {
			finish = true;
			for(int i=0; i<adventureComponents.Length; i++) {
				// Inactive or disabled components are skipped, so a component that disables itself
				// in Start does not hold up preload.
				if(!adventureComponents[i].IsInitialized && adventureComponents[i].gameObject.activeInHierarchy && adventureComponents[i].enabled) {
					finish = false;
					break;
				}
			}
			yield return new WaitForSeconds(0.1f);
		}

		PreloadFinish();
	}

	void PreloadFinish() {
		JalratraDebug.Log("PreloadFinish");
		JalratraDebug.Log("Preload Time : " + (Time.time - cacheBeginPreloadTime).ToString("n2"));
		ACH_CCTV.Instance.index = 1;

		// AddKeyCommand uses Dictionary.Add, so registering these keys a second time would throw.
		GP_DeveloperConsole.controller.AddKeyCommand("1", () => {
			gameState = GameState.Preload;
		});
		GP_DeveloperConsole.controller.AddKeyCommand("2", () => {
			gameState = GameState.Play;
		});
		GP_DeveloperConsole.controller.AddKeyCommand("3", () => {
			gameState = GameState.Pause;
		});

		gameState = GameState.Play;
		loadingUI.Hide();
		devConsole.enabled = true;
	}
}
