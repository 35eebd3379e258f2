/*
 * Draws and animates the knight gameplay from the state that KnightGameplay00 reports. Start
 * caches the logic singleton. Setup, which needs that reference, subscribes handlers for state
 * changes, combos, score, themes, animations, obstacle spawning and recycling, revive and power
 * start, then leaves the component disabled. Reset restores per-run state and re-enables it, so
 * Update moves the player and tripod along virtual positions that CW_PosConverter bends onto the
 * curved track and feeds the player's z to the ground and sky. Reset relies on the dictionary
 * Setup creates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KnightGameplayView : MonoBehaviour {
	/// <summary>
	/// Virtual z spacing between track nodes; vpos 4 maps to z 12.
	/// </summary>
	const float Node_DISTANCE = 3f;
	/// <summary>
	/// The attack counter is pre-incremented before playing and reset at 3, so attacks cycle
	/// animations 1, 2, 3, 1.
	/// </summary>
	const int MAX_ATTACK_ANIM_INDEX = 3;
	public enum DisplayMode
	{
		/// <summary>
		/// Used only in Setup to force the setter past its equality check.
		/// </summary>
		NONE = -1,
		NORMAL = 0,
		FEVER,
		CUTSCENE,
	};

	public Transform avatarTran;
	public Transform playerTran;
	public Transform tripodTran;

	public TownSignAnim townSignAnim;
	public ModelController modelController;

	KnightGameplay00 knightGameplay;
	public EnviSceneDirector enviSceneDirector;
	public PoolSwitcher poolStuffSwticher;
	public GeneralPool poolEntity;
	
	public GeneralPool poolMiniBoss;

	public CameraMountController cameraMountController;

	public PreIntroAnimator preIntroAnimator;
	public BGSkyDirector bgSkyDirector;
	public HUDController hudController;

	public PausePanel pausePanel;

	public Camera gameCamera;
	public UILabel debugLabel;

	public G_BossGaugeBar bossGaugeBar;
	public ControlModePanel controlModePanel;
	public InputSwitcher inputSwitcher;

	public Nature_ThemeControl natureController;

	public InfoPanelWithImage infoPanel;
	public PowerStartPanel powerStartPanel;
	
	
	public CW_GroundGenerator cwGroundGenerator;
	public CW_DayNight dayNightController;
	public CW_SmartShadowGenerator shadowGenerator;
	public UILabel scoreLabel;

	/// <summary>
	/// Positions on a straight virtual track, with z as distance and y as jump height, converted to
	/// world space every frame.
	/// </summary>
	private Vector3 virPlayerPos = Vector3.zero;
	private Vector3 virTripodPos = Vector3.zero;
	public float GetNodeDistance ()
	{
		return Node_DISTANCE;
	}
	
	/// <summary>
	/// Converts a virtual position to world space and tilts the transform about x by the curve
	/// angle, turning radians into degrees; it overwrites the shared cacheRad.
	/// </summary>
	void ApplyCurvePosAndAngle (Transform tran, Vector3 virPos)
	{			
		tran.position = CW_PosConverter.GetCurvePos (virPos, out cacheRad);
		tran.eulerAngles = Vector3.right * cacheRad * Mathf.Rad2Deg;
	}
	
	KnightGameplayView.DisplayMode mDisplayMode;
	
	/// <summary>
	/// Assigning the current value does nothing. NORMAL and FEVER differ only in the warp
	/// background, while CUTSCENE also moves the camera mount to slot 1 and uses another culling
	/// mask.
	/// </summary>
	public DisplayMode displayMode {
		set {
			if (mDisplayMode==value) return;
			mDisplayMode = value;
			if (mDisplayMode == DisplayMode.NORMAL) {
				bgSkyDirector.isWarpBG = false;
				cameraMountController.Move (0, 10f);
				gameCamera.cullingMask = 257;
			} else if (mDisplayMode == DisplayMode.FEVER) {
				bgSkyDirector.isWarpBG = true;
				cameraMountController.Move (0, 10f);
				gameCamera.cullingMask = 257;
			} else if (mDisplayMode == DisplayMode.CUTSCENE) {
				bgSkyDirector.isWarpBG = true;
				cameraMountController.Move (1, 10f);
				gameCamera.cullingMask = 1;
			}
		}
		get {
			return mDisplayMode;
		}
	}
	
	void RecoverTimeScale ()
	{
		Time.timeScale = 1f;
	}
	
	/// <summary>
	/// Rebuilds the environment for the new theme and switches the stuff pool ahead to the
	/// following theme. For example, with 8 themes, index 6 switches to bit 7, while index 7 resets
	/// the switcher to theme 7.
	/// </summary>
	void LoadNewThemeImmediately (int nextThemeIndex)
	{
		enviSceneDirector.environmentGenerator.Reset (nextThemeIndex, true);
		if (nextThemeIndex + 1 < knightGameplay.GetMaxTheme ()) {
			poolStuffSwticher.ChangePoolBit (nextThemeIndex + 1);
		} else {			
			poolStuffSwticher.Reset (knightGameplay.GetMaxTheme () - 1, 0, null, true);
		}			
		
		cwGroundGenerator.UpdateAtlas (nextThemeIndex);
		dayNightController.UpdateDayNight (nextThemeIndex);
	}

	/// <summary>
	/// Restores per-run state: recycles entities, cancels animation, clears jump physics and
	/// tracked obstacles, puts both transforms at the origin, refreshes score and ground, and
	/// re-enables Update.
	/// </summary>
	public void Reset ()
	{
		poolEntity.RecycleAll ();
		modelController.CancleAnimation (4);

		cameraMountController.Move (2, 10f);

		// If the mode is already NORMAL the setter returns early and the slot 2 camera move above
		// stands; otherwise the setter moves the mount to slot 0.
		displayMode = DisplayMode.NORMAL;
		attackAnimIndex = 0;
		sY = 0f;
		vY = 0f;
		obstacleCount = 0;
		
		obstacleGameObjectDict.Clear ();
		
		playerTran.position = Vector3.zero;
		tripodTran.position = Vector3.zero;

		UpdateScoreLabel (ScoreManager.instance.GetScore ((int)GameMode.MODE.NORMAL));

		cwGroundGenerator.Reset ();
		dayNightController.UpdateDayNight (0);

		enabled = true;

		pausePanel.ShowPauseButton ();
		natureController.SetWeather (0);

		stackLabelEffect.DisplayStack (0);
	}

	public void Setup ()
	{
		// Starting from NONE makes the next assignment always apply the sky, camera and mask
		// settings.
		mDisplayMode = DisplayMode.NONE;
		displayMode = DisplayMode.NORMAL;

		obstacleGameObjectDict = new Dictionary<int, GameObject> ();

		cwGroundGenerator.Reset ();
		dayNightController.UpdateDayNight (0);

		// Handlers are added with +=, so each Setup call adds another pair of score handlers.
		ScoreManager.instance.addScoreCallback += (int amount) => {
			UpdateScoreLabel (ScoreManager.instance.GetScore ((int)GameMode.MODE.NORMAL));
		};
		ScoreManager.instance.subtractScoreCallback += (int amount) => {
			UpdateScoreLabel (ScoreManager.instance.GetScore ((int)GameMode.MODE.NORMAL));
		};

		// Above 1 shows the combo count, 0 shows a break, and exactly 1 shows nothing.
		knightGameplay.displayComboCallback = (index) => {
			if (index > 1) {
				comboLabelEffect.DisplayCombo (index);
			} 
			else if(index == 0) {
				comboLabelEffect.DisplayBreak();
			}
		};
		
		knightGameplay.displayScoreStackCallback = (index) => {
			stackLabelEffect.DisplayStack (index);
		};
		
		knightGameplay.loadNewThemeCallback = (index) => {
			LoadNewThemeImmediately (index);
		};

		knightGameplay.showTownSignCallback = (durationMul) => {
			townSignAnim.ShowSeq (KnightGameplay00.Instance.GetThemeName (), durationMul);
		};
		
		// After the per-state HUD handling, every state but CutScene hides the boss gauge and
		// refreshes control buttons, CutScene sets input button mode -1, and the pause button
		// shows only while Playing.
		knightGameplay.changeStateCallback += (index) => {
			if (index == (int)KnightGameplay00.GameState.Intro) {
				bgSkyDirector.Reset ();
				preIntroAnimator.PlayPreIntro (() => {
					hudController.Show ();
				});
				hudController.HideImmediately ();
			} else if (index == (int)KnightGameplay00.GameState.Playing) {
				hudController.Show ();
				natureController.SetWeather (knightGameplay.GetThemeIndex ());
			} else if (index == (int)KnightGameplay00.GameState.CutScene) {
				hudController.Hide ();
				// The boss gauge appears 1.5 s into the cutscene at half ratio with the current
				// theme's boss icon.
				TimerAlarm.LazyTimer (1.5f,()=>{
					bossGaugeBar.SetRatio (0.5f);
					bossGaugeBar.SetBossIcon (knightGameplay.GetThemeIndex ());
					bossGaugeBar.isShow = true;					
					hudController.ShowImmediately();
					hudController.HideScoreNodeImmediately();
				});				
			}else if (index == (int)KnightGameplay00.GameState.End) {
				hudController.Hide();
			}else if(index == (int)KnightGameplay00.GameState.EndToMenu){
				enabled = false;
			}
					
			if (index != (int)KnightGameplay00.GameState.CutScene) {
				bossGaugeBar.isShow = false;
				controlModePanel.UpdateButton ();
			} else {				
				inputSwitcher.ChangeBtnMode(-1);
			}
			
			if (index == (int)KnightGameplay00.GameState.Playing)
				pausePanel.ShowPauseButton ();
			else 
				pausePanel.HidePauseButton ();
		};

		knightGameplay.bossResultCallback += () => {
			bossGaugeBar.isShow = false;
			hudController.Hide();
			// Mini-bosses are recycled 4.75 s after the result, which leaves time for the result
			// to play out on screen.
			TimerAlarm.LazyTimer (4.75f, () => {
				poolMiniBoss.RecycleAll ();
				bgSkyDirector.DisableWarpTextureOffseter();
			});
		};

		knightGameplay.displayModeCallback = (index) => {
			displayMode = (DisplayMode)index;
		};
		
		knightGameplay.playSFXCallback = (index) => {
			RadioController.instance.PlaySFX (index);
		};
		
		// Unlisted chapters keep the Lobby song, and RESULT also stops Update. The chapter and
		// song change only inside the fade's callback.
		knightGameplay.changeChapterCallback = (index) => {
			int songIndex = (int)RadioController.Song.Lobby;
			if (index == (int)MasterDirector.Chapter.LOBBY)
				songIndex = (int)RadioController.Song.Lobby;
			else if (index == (int)MasterDirector.Chapter.GAMEPLAY)
				songIndex = (int)RadioController.Song.Gameplay;
			else if (index == (int)MasterDirector.Chapter.RESULT) {
				songIndex = (int)RadioController.Song.Result;
				enabled = false;
			}
			
			
			FadingPanel.instance.Display(()=>{
				MasterDirector.Instance.chapter = (MasterDirector.Chapter)index;
				RadioController.instance.CrossFadeSong (songIndex);
			});
		};

		knightGameplay.bossGaugeCallback = (_value) => {
			bossGaugeBar.SetRatio (_value);
		};

		knightGameplay.animCallback = (index) => {
			if (index == (int)KnightGameplay00.AnimAction.IDLE) {
				modelController.CancleAnimation (4);
			} else if (index == (int)KnightGameplay00.AnimAction.ATTACK) {
				modelController.PlayAnimation (++attackAnimIndex, 0.3f, 2);
				if (attackAnimIndex >= MAX_ATTACK_ANIM_INDEX)
					attackAnimIndex = 0;
			} else if (index == (int)KnightGameplay00.AnimAction.JUMP) {
				modelController.PlayAnimation (++attackAnimIndex, 0.3f, 2);
				if (attackAnimIndex >= MAX_ATTACK_ANIM_INDEX)
					attackAnimIndex = 0;
				
				// Gives an upward speed of 30 that UpdatePlayerTran then integrates under gravity.
				vY = JUMP_SPEED;
			} else if (index == (int)KnightGameplay00.AnimAction.DIE) {
				PlayDieAnim ();
			} else if (index == (int)KnightGameplay00.AnimAction.JUMP_DIE) {
				modelController.PlayAnimation (++attackAnimIndex, 0.3f, 2);
				if (attackAnimIndex >= MAX_ATTACK_ANIM_INDEX)
					attackAnimIndex = 0;
				
				vY = JUMP_SPEED;
				
				// Invoke calls by method name, so PlayDieAnim must keep its name; the 0.3 s delay
				// lets the jump attack play first.
				Invoke ("PlayDieAnim", 0.3f);
			}
		};

		knightGameplay.spawnObstacleCallback = SpawnObstacle;

		// The stuff switcher gets first try, and a false return sends the object to the entity
		// pool instead; null is ignored.
		knightGameplay.recycleObstacleCallback = (go) => {
			if (go == null)
				return;
			if (!poolStuffSwticher.Recycle (go)) {
				poolEntity.RecycleObjectToPool (go);
			}
		};

		knightGameplay.waitForReviveCallback = ShowRevivePopup;

		obstacleCount = 0;

		knightGameplay.cameraShakeCallback = (index) => {
			StartCoroutine (CoShakeCamera (index));
		};

		knightGameplay.restartCallback += Reset;

		// A press activates power start, spends one ITEM_01, clears the handler and hides the
		// panel. The 4 s timer clears and hides regardless, so a press after that does nothing.
		knightGameplay.showPowerStartBtnCallback = () => {
			powerStartPanel.button.mouseDownDelegate = () => {
				knightGameplay.ActivatePowerStart ();
				VirtualCurrency.instance.DecreaseCurrency ((int)VCType.ITEM_01, 1);
				powerStartPanel.button.mouseDownDelegate = null;
				powerStartPanel.Hide ();
			};
			powerStartPanel.Show ();
			TimerAlarm.LazyTimer (4f, () => {
				powerStartPanel.button.mouseDownDelegate = null;
				powerStartPanel.Hide ();
			});
		};

		// The view stays disabled until Reset enables it.
		enabled = false;

		pausePanel.HidePauseButton ();
		powerStartPanel.HideImmediate ();
	}

	void ShowRevivePopup ()
	{
		// After 2 s, Yes spends one ITEM_00 and revives, while No passes on revive; both hide the
		// panel.
		TimerAlarm.LazyTimer (2f, () => {
			infoPanel.SetImage (2);		
			infoPanel.ShowType2 ("Information", "Use Revive?", () => {
				VirtualCurrency.instance.DecreaseCurrency ((int)VCType.ITEM_00, 1);
				knightGameplay.Revive ();
				infoPanel.Hide ();
			}, () => {
				knightGameplay.PassRevive ();
				infoPanel.Hide ();
			});
		});
	}
	
	void PlayDieAnim ()
	{
		modelController.PlayAnimation ((int)ModelController.ActionName.DieBack, Mathf.Infinity, 3, false, false);
	}

	/// <summary>
	/// Maps an obstacle type at node vpos to a pooled object. Entity types come from poolEntity
	/// slots, MiniBoss from poolMiniBoss by theme index and the rest from the stuff switcher. On
	/// success the object is placed on the curve, its SpinAnimation is reset and a shadow is added;
	/// a missing object or unknown type returns null and clears _shadowNode. For example, a Bomb at
	/// vpos 5 goes to z 15 from stuff slot 1 with shadow scale 3.5.
	/// </summary>
	public SpinAnimation SpawnObstacle (KnightGameplay00.ObstacleType _type, int vpos)
	{
		Vector3 virPos = Vector3.forward * vpos * Node_DISTANCE;		
		
		int index = -1;
		if (_type == KnightGameplay00.ObstacleType.Monster) {
			index = 0;
		} else if (_type == KnightGameplay00.ObstacleType.Bomb) {
			index = 1;
		} else if (_type == KnightGameplay00.ObstacleType.Mons_Shield) {
			index = 3;
		}else if (_type == KnightGameplay00.ObstacleType.Gate) {
			index = 4;
		}
		else if (_type == KnightGameplay00.ObstacleType.ENTITY_HEART || _type == KnightGameplay00.ObstacleType.ENTITY_HEART_FLOAT) {
			// HEART uses entity slot 0 and HEART_FLOAT slot 3.
			GameObject go = poolEntity.FetchObjectFromPool (_type == KnightGameplay00.ObstacleType.ENTITY_HEART ? 0 : 3);
			if (go == null) {
				_shadowNode = null;
				return null;
			}
			ApplyCurvePosAndAngle (go.transform, virPos);	
			SpinAnimation spinAnim = go.GetComponent <SpinAnimation> ();				
			spinAnim.Reset ();
			
			AddShadowNode(virPos, 1.5f);
			return spinAnim;
		}
		else if (_type == KnightGameplay00.ObstacleType.ENTITY_NULL_STONE) {
			GameObject go = poolEntity.FetchObjectFromPool (4);			
			if (go == null) {
				_shadowNode = null;
				return null;
			}
			ApplyCurvePosAndAngle (go.transform, virPos);	
			SpinAnimation spinAnim = go.GetComponent <SpinAnimation> ();				
			spinAnim.Reset ();
			
			AddShadowNode(virPos, 1.5f);
			return spinAnim;
		} else if (_type == KnightGameplay00.ObstacleType.ENTITY_COIN) {
			GameObject go = poolEntity.FetchObjectFromPool (5);			
			if (go == null) {
				_shadowNode = null;
				return null;
			}
			ApplyCurvePosAndAngle (go.transform, virPos);	
			SpinAnimation spinAnim = go.GetComponent <SpinAnimation> ();				
			spinAnim.Reset ();
			
			AddShadowNode(virPos, 1.5f);
			return spinAnim;
		} else if (_type == KnightGameplay00.ObstacleType.ENTITY_FEVER) {
			GameObject go = poolEntity.FetchObjectFromPool (1);			
			if (go == null) {
				_shadowNode = null;
				return null;
			}
			ApplyCurvePosAndAngle (go.transform, virPos);	
			SpinAnimation spinAnim = go.GetComponent <SpinAnimation> ();				
			spinAnim.Reset ();
			
			AddShadowNode(virPos, 1.5f);
			return spinAnim;
		} else if (_type == KnightGameplay00.ObstacleType.ENTITY_HAMMER) {
			GameObject go = poolEntity.FetchObjectFromPool (6);			
			if (go == null) {
				_shadowNode = null;
				return null;
			}
			ApplyCurvePosAndAngle (go.transform, virPos);	
			SpinAnimation spinAnim = go.GetComponent <SpinAnimation> ();				
			spinAnim.Reset ();
			
			AddShadowNode(virPos, 2);
			return spinAnim;
		}
		else if (_type == KnightGameplay00.ObstacleType.MiniBoss) {
			GameObject go = poolMiniBoss.FetchObjectFromPool (knightGameplay.GetThemeIndex ());			
			if (go == null) {
				_shadowNode = null;
				return null;
			}
			ApplyCurvePosAndAngle (go.transform, virPos);	
			SpinAnimation spinAnim = go.GetComponent <SpinAnimation> ();				
			spinAnim.Reset ();
			
			AddShadowNode(virPos, 4.5f);
			return spinAnim;
		}
		else if (_type == KnightGameplay00.ObstacleType.Mons_Shield_A) {
			index = 6;
		} 
		else if (_type == KnightGameplay00.ObstacleType.Mons_Shield_WOOD) {
			index = 7;
		} else {
			_shadowNode = null;
			return null;
		}

		GameObject stuffGo = poolStuffSwticher.Fetch (index);
		if (stuffGo == null) {
			_shadowNode = null;
			return null;
		}
		ApplyCurvePosAndAngle (stuffGo.transform, virPos);	
		SpinAnimation stuffAnim = stuffGo.GetComponent <SpinAnimation> ();				
		stuffAnim.Reset ();

		
		AddShadowNode(virPos, 3.5f);
		return stuffAnim;
	}

	/// <summary>
	/// Holds the shadow node from the latest successful spawn, or null after a failed one; being
	/// static, it is shared across instances.
	/// </summary>
	[HideInInspector]
	public static CW_SmartShadowGenerator.NodeObj _shadowNode = null;
	
	void AddShadowNode (Vector3 virpos, float scale)
	{
		_shadowNode = shadowGenerator.FetchNode ();
		// Lifts the shadow 0.05 above the ground.
		shadowGenerator.SetPosScale (_shadowNode, virpos + Vector3.up * 0.05f, scale);
	}
	
	/// <summary>
	/// Recycles the tracked object at vpos if one exists, but leaves its dictionary entry in place.
	/// </summary>
	void CollectLeftOverObstacle (int vpos, int index)
	{
		if (!obstacleGameObjectDict.ContainsKey (vpos))
			return;
		
		GameObject go = obstacleGameObjectDict [vpos];
		poolStuffSwticher.Recycle (go);
	}
	
	/// <summary>
	/// Keeps the obstacle one node ahead of the player and recycles the rest. Keys are collected
	/// and removed after the loop because a dictionary cannot change while being enumerated.
	/// </summary>
	void RemoveAllObstacleAndEntityExceptBoss ()
	{	
		int key = knightGameplay.GetVPos () + 1;
		List<int> keyList = new List<int> ();
		foreach (System.Collections.Generic.KeyValuePair<int,GameObject> kvp in obstacleGameObjectDict) {
			if (kvp.Key == key)
				continue;
			poolStuffSwticher.Recycle (kvp.Value);
			keyList.Add (kvp.Key);
		}
		
		for (int i=0; i<keyList.Count; i++) {
			obstacleGameObjectDict.Remove (keyList [i]);
		}
	}
	
	/// <summary>
	/// The index picks the removal style: 1 spins then recycles; 2 with param 1 explodes and
	/// recycles at once; 3 with param 1 plays a custom animation and keeps the object, while param
	/// 0 spins then recycles; 4 leaves it; any other value recycles immediately. The entry is
	/// dropped in every case.
	/// </summary>
	void RemoveObstacle (int vpos, int index, int _param)
	{
		if (!obstacleGameObjectDict.ContainsKey (vpos))
			return;
		
		GameObject go = obstacleGameObjectDict [vpos];
		if (index == 1) {
			SpinAnimation spinAnim = go.GetComponent <SpinAnimation> ();
			spinAnim.Play (() => {
				poolStuffSwticher.Recycle (go);			
			}, 1f, 0f);		
		} else if (index == 2) {
			if (_param == 1) {			
				SpinAnimation spinAnim = go.GetComponent <SpinAnimation> ();
				spinAnim.Explode ();				
				poolStuffSwticher.Recycle (go);		
			} else {
				
			}
		} else if (index == 3) {
			SpinAnimation spinAnim = go.GetComponent <SpinAnimation> ();
			if (_param == 1) {
				spinAnim.PerformCustomAnim (0);
			} else if (_param == 0) {
				spinAnim.Play (() => {
					poolStuffSwticher.Recycle (go);			
				}, 1f, 0f);	
			}
		} else if (index == 4) {
			
		} else {
			poolStuffSwticher.Recycle (go);		
		}
		
		// Also clears the object five nodes behind, so removing at vpos 12 collects node 7.
		CollectLeftOverObstacle (vpos-LEFT_OVER_OBSTACLE_DISTANCE, index);
		
		obstacleGameObjectDict.Remove (vpos);
	}

	int attackAnimIndex;
	float sY;
	float vY;
	/// <summary>
	/// A jump rises for 30/160 ≈ 0.19 s to a theoretical peak of 30²/(2·160) ≈ 2.81, which MAX_SY
	/// clamps to 2.75.
	/// </summary>
	const float Gravity = 160f;
	const float JUMP_SPEED = 30f;

	const float MAX_SY = 2.75f;
	const float GROUND_Y = 0f;
	const int LEFT_OVER_OBSTACLE_DISTANCE = 5;
	/// <summary>
	/// The lerp factor is 10 times deltaTime, about 0.17 of the gap per frame at 60 fps.
	/// </summary>
	const float PLAYER_Z_DAMPING = 10f;
	const float ENTITY_HEIGHT = 2.45f;

	int obstacleCount;
	Dictionary<int, GameObject> obstacleGameObjectDict;

	/// <summary>
	/// Index 1 delays the shake by 0.3 s; no shake happens without a controller.
	/// </summary>
	IEnumerator CoShakeCamera (int index)
	{
		if (index == 1) {
			yield return new WaitForSeconds (0.3f);
		}

		if (ShakerWave.controller != null)
			ShakerWave.controller.Shake ();
	}

	/// <summary>
	/// Index 1 targets the next node and waits 0.3 s. Index 2 explodes without recycling. The
	/// dictionary entry is never removed here.
	/// </summary>
	IEnumerator CoExplodeObstacle (int vpos, int index)
	{
		if (index == 1)
			vpos ++;
		if (obstacleGameObjectDict.ContainsKey (vpos)) {
			if (index == 1) {
				yield return new WaitForSeconds (0.3f);
			}

			GameObject go = obstacleGameObjectDict [vpos];
			SpinAnimation spinAnim = go.GetComponent <SpinAnimation> ();
			spinAnim.Explode ();
			if (index != 2)
				poolStuffSwticher.Recycle (go);
		}
		
		yield return null;
	}
	
	void Start ()
	{
		knightGameplay = KnightGameplay00.Instance;
	}

	float cacheRad;

	void UpdateDebugLabel ()
	{
		debugLabel.text = knightGameplay.gameState.ToString ();
	}
		
	public ComboLabelEffect2 comboLabelEffect;
	public ComboLabelEffect2 stackLabelEffect;

	UAV_Node cacheScoreScale;
	
	/// <summary>
	/// Stops any running scale tween before starting a new 1.2-to-1 pop over 0.2 s, so rapid score
	/// changes don't stack tweens.
	/// </summary>
	void UpdateScoreLabel (int score)
	{
		if (cacheScoreScale != null) {
			cacheScoreScale.Stop (); 			
		}
		cacheScoreScale = UAV_ScaleNode.ScaleAction (scoreLabel.transform, Vector3.one * 1.2f, Vector3.one, 
			0.2f, 0f,
			UAV_Manager.CubicEaseOut, true, null, null);
		scoreLabel.text = string.Format ("{0}", score);
	}
	
	void UpdatePlayerTran ()
	{	
		// Lerps from the tripod's z, which is set to the player's z at the end of each frame, so
		// this smooths from last frame's position toward the logical node.
		virPlayerPos = Vector3.Lerp (virTripodPos, new Vector3 (0f, 0f, knightGameplay.GetVPos () * Node_DISTANCE), PLAYER_Z_DAMPING * Time.deltaTime);
		
		
		vY -= Gravity * Time.deltaTime;
		sY += vY * Time.deltaTime;
		// Landing zeroes downward speed; the clamp then keeps height between 0 and 2.75.
		if (sY < 0f) {
			vY = 0;			
		}
		sY = Mathf.Clamp (sY, 0f, MAX_SY);
		
		virPlayerPos.y = sY;
		
		playerTran.position = CW_PosConverter.GetCurvePos (virPlayerPos, out cacheRad);
		
		playerTran.eulerAngles = Vector3.right * cacheRad * Mathf.Rad2Deg;
		
		virTripodPos.z = virPlayerPos.z;
		tripodTran.position = CW_PosConverter.GetCurvePos (virTripodPos, out cacheRad);
		tripodTran.eulerAngles = Vector3.right * cacheRad * Mathf.Rad2Deg;
		
		// Shadow node 0 follows the player on the ground whatever the jump height, offset by the
		// avatar's local z, and ApplyMesh rebuilds the shadow mesh.
		shadowGenerator.SetPosScale (shadowGenerator.nodeList [0], Vector3.right * virPlayerPos.x + Vector3.up * 0.05f + Vector3.forward * (virPlayerPos.z + avatarTran.localPosition.z), 1.5f);
		shadowGenerator.ApplyMesh ();
	}

	void UpdateGround ()
	{
		cwGroundGenerator.SetPlayerVirPosZ (virPlayerPos.z);
	}
	
	void UpdateMountain ()
	{
		bgSkyDirector.UpdateBGEnvironment (virPlayerPos.z);
	}

	/// <summary>
	/// The player moves first so ground and sky use this frame's z.
	/// </summary>
	void Update ()
	{
		UpdateDebugLabel ();
		UpdatePlayerTran ();
		UpdateGround ();
		UpdateMountain ();
	}
}
