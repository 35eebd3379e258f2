/*
 * Runs a knight run from intro to result: a queue of obstacle nodes sits ahead of the player's
 * integer position playerVPos, and attack or jump requests are resolved against its first or
 * second node while energy, combo, score stacking, item timers and spawn triggers are tracked.
 * Input coroutines set request flags, CoStatePlay consumes them each frame through CommandAttack
 * or CommandJump, and each step forward goes through AddNextNode. Assigning gameState stops the
 * running coroutines and starts those of the new state. Visuals and sounds go out only through the
 * public callback fields and scene singletons. Initialize must run first, since it builds the data
 * every other member uses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Derives from a base class parameterised by itself; Initialize, Linkage, Setup, Reset and
/// WindowOnGUI override its hooks, and Instance returns its InternalCallInstance.
/// </summary>
public class KnightGameplay00 : Jalratra_ModuleMono<KnightGameplay00> {

  //==================================================
  // CONSTANT & ENUM
  //==================================================
  private const int MAX_THEME = 8;
  /// <summary>
  /// Number of obstacle nodes kept ahead of the player; Intro and RefreshAllObstacle fill
  /// obstacleList to this count, and every spawn trigger is reset to start this far past
  /// playerVPos.
  /// </summary>
  private const int MAX_NODE_LINE = 10;
  /// <summary>
  /// Count of empty Node objects InitNodeList puts in the inactive pool up front; FetchNode builds
  /// a new Node only once this pool is empty.
  /// </summary>
  private int PRESPAWN_NODE_AMOUNT = 20;
  /// <summary>
  /// Seconds a berserk timer runs; each new fever pickup restarts the timer from the full duration.
  /// </summary>
  private const float BERSERK_DURATION = 7f;
  /// <summary>
  /// Seconds a hammer timer runs; like berserk, picking up another hammer restarts it.
  /// </summary>
  private const float HAMMER_DURATION = 5f;
  /// <summary>
  /// Reused for several short delays: the lockout after a jump in CoStatePlay, the AutoPlay step
  /// interval, the berserk announcer delay and the vibration delay after landing on a bomb.
  /// </summary>
  private const float COMMAND_JUMP_COOLDOWN = 0.2f;
  /// <summary>
  /// Passed visuals in trashList are recycled once they are more than this many positions behind; a
  /// node at vpos 10 goes when playerVPos reaches 14.
  /// </summary>
  private const int COLLECT_LEFTOVER_DISTANCE = 3;
  /// <summary>
  /// Values are stored as ints in changeStateCallback; None is -1 so it can be the starting state
  /// and the gameState setter ignores re-assigning the current value.
  /// </summary>
  public enum GameState { None = -1, Intro, Playing, End, CutScene , PreIntro ,EndToMenu }
  /// <summary>
  /// Node._type holds these values as ints; AddNextObstacle adds one to the PossibilityManager
  /// index, so index 0 yields Monster (1) and None can never be rolled there.
  /// </summary>
  public enum ObstacleType {
    None = 0
    , Monster
    , Bomb
    , Mons_Shield
    , Gate
    , MiniBoss
    , Mons_Shield_A
    , Mons_Shield_WOOD
    , ENTITY_HEART
    , ENTITY_HEART_FLOAT
    , ENTITY_NULL_STONE
    , ENTITY_FEVER
    , ENTITY_COIN
    , ENTITY_HAMMER
  }
  /// <summary>
  /// Sent as an int through animCallback by DoAnimation.
  /// </summary>
  public enum AnimAction { IDLE, ATTACK, JUMP, DIE ,JUMP_DIE}
  /// <summary>
  /// Delegate shapes for the public callback fields below; the view side assigns them and this
  /// class only invokes them.
  /// </summary>
  public delegate void CallbackDelegate();
  public delegate void CallbackWithIndex(int index);
  public delegate void CallbackWithDoubleIndex(int index,int secondIndex);
  public delegate SpinAnimation CallbackReturnSpinAnimation(ObstacleType _type, int vpos);
  public delegate void CallbackWithGameObject(GameObject go);
  public delegate void CallbackWithFloat(float _value);

  //==================================================
  // VAR
  //==================================================
  private int playerVPos;
  private int combo, maxCombo;
  private int themeIndex;
  private KnightLevelData levelData;
  /// <summary>
  /// These per-theme properties read the levelData arrays at themeIndex, so their values change as
  /// soon as IncreaseThemeIndex moves to the next theme; themeIndex stays within 0..MAX_THEME-1.
  /// </summary>
  private int COIN_GAIN_AMOUNT { get { return levelData.coinGainAmount[themeIndex]; } }
  private float COIN_PROPABILITY { get { return levelData.coinPropabilityData[themeIndex]; } }
  private float HEART_PROPABILITY { get { return levelData.heartPropabilityData[themeIndex]; } }
  public string GetThemeName() { return levelData.townNames[themeIndex]; }
  private float ENERGY_GAIN_PER_OBSTACLE { get { return levelData.energyGainPerObstacleData[themeIndex]; } }
  private float ENERGY_DRAIN_PER_OBSTACLE { get { return levelData.energyDrainPerObstacleData[themeIndex]; } }
  private float ENERGY_GAIN_SANDCLOCK { get { return levelData.energyGainSandClockData[themeIndex]; } }
  private float ENERGY_GAIN_BOSS { get { return levelData.energyGainBossData[themeIndex]; } }
  private int TRIGGER_MINIBOSS_DISTANCE { get { return levelData.triggerMiniBossDistance[themeIndex]; } }
  private float BOSS_TIME_DURATION { get { return levelData.bossTimeDuration[themeIndex]; } }
  private float PLAYER_ATTACK_POWER { get { return levelData.playerAttackPower[themeIndex]; } }
  private float BOSS_ATTACK_POWER { get { return levelData.bossAttackPower[themeIndex]; } }
  private float BOSS_MAX_SCORE { get { return levelData.bossMaxScore[themeIndex]; } }
  private float BOSS_TIME_LEFT_SCORE { get { return levelData.bossTimeLeftScore[themeIndex]; } }
  /// <summary>
  /// playerVPos past which AddNextObstacle spawns the next mini boss; it grows by
  /// TRIGGER_MINIBOSS_DISTANCE at each spawn and is only reset by Initialize and Reset.
  /// </summary>
  private int triggerMiniBoss;
  private int scoreStackLevel;
  /// <summary>
  /// Combo threshold for leaving the current stack level; past the end of scoreStackAmountData it
  /// returns int.MaxValue, so the level can no longer rise. With three entries, level 3 has no
  /// reachable threshold.
  /// </summary>
  private int SCORE_STACK_AMOUNT {
    get {
      return (scoreStackLevel) < levelData.scoreStackAmountData.Length ?
        levelData.scoreStackAmountData[scoreStackLevel] : int.MaxValue;
    }
  }
  /// <summary>
  /// playerVPos past which the next heart spawns; see ResetTriggerSpawnHeart for how it is derived.
  /// </summary>
  private int triggerSpawnHeart;
  private int SPAWN_BERSERK_DISTANCE { get { return levelData.spawnBerserkDistance[themeIndex]; } }
  private int SPAWN_HAMMER_DISTANCE { get { return levelData.spawnHammerDistance[themeIndex]; } }
  private int SPAWN_HEART_DISTANCE { get { return levelData.spawnHeartDistance[themeIndex]; } }
  private int SPAWN_HAMMER_OFFSET_DISTANCE { get { return levelData.spawnHammerOffsetDistance[themeIndex]; } }
  private int SPAWN_BERSERK_OFFSET_DISTANCE { get { return levelData.spawnBerserkOffsetDistance[themeIndex]; } }
  private int SPAWN_HEART_OFFSET_DISTANCE { get { return levelData.spawnHeartOffsetDistance[themeIndex]; } }
  /// <summary>
  /// Seconds counted by the play loop while not paused and by the boss loop every frame.
  /// </summary>
  private float timeConsume;
  /// <summary>
  /// Timer that ends berserk; kept so a new fever pickup or Reset can stop the old one.
  /// </summary>
  private TimerObj berserkClock;
  private float ENERGY_DRAIN_RATE { get { return levelData.energyDrainRateData[themeIndex]; } }
  //==================================================
  // OUT LINK
  //==================================================
  public int GetVPos() { return playerVPos; }
  public int GetMaxNodeLine() { return MAX_NODE_LINE; }
  private ScoreManager scoreManager { get { return ScoreManager.instance; } }
  public int GetMaxCombo() { return maxCombo; }
  /// <summary>
  /// Score multiplier is one more than the stack level: level 0 scores ×1, level 2 scores ×3.
  /// </summary>
  private int scoreMultiplier { get { return scoreStackLevel + 1; } }
  public float GetTimeConsume() { return timeConsume; }
  /// <summary>
  /// True while at least one ITEM_02 is owned and none was spent this run; ConsumeNullShield sets
  /// isShieldUsed, and only Initialize and Reset clear it, so a revive does not restore it.
  /// </summary>
  private bool isHasNullShield { get { return VirtualCurrency.instance.GetCurrency((int)VCType.ITEM_02) > 0 && !isShieldUsed; } }
  /// <summary>
  /// A time scale near zero counts as paused; the 0.25 slow motion of the boss finish does not.
  /// </summary>
  private bool isPause { get { return Time.timeScale < 0.001f; } }
  /// <summary>
  /// Hooks the view fills in; nearly every call site checks them for null before invoking.
  /// </summary>
  public CallbackDelegate restartCallback, displayTimeoutCallback,finishPrepareStuffCallback , bossResultCallback , waitForReviveCallback,showPowerStartBtnCallback;
  public CallbackWithIndex cameraShakeCallback, changeStateCallback, animCallback, addObstacleCallback, explosionCallback;
  public CallbackWithIndex shieldBreakCallback, changeObstacleCallback, newRecordCallback , playSFXCallback , changeChapterCallback , introCountdownCallback;
  public CallbackWithIndex displayModeCallback;
  public CallbackWithIndex displayComboCallback, displayScoreStackCallback , loadNewThemeCallback;
  public CallbackWithFloat showTownSignCallback , bossGaugeCallback;
  public CallbackWithDoubleIndex removeObstacleCallback;
  public CallbackReturnSpinAnimation spawnObstacleCallback;
  public CallbackWithGameObject recycleObstacleCallback;
  //==================================================
  // VAR BOARD
  //==================================================
  //node
  private List<Node> obstacleList, trashList;
  /// <summary>
  /// Node pool: FetchNode moves nodes from inActiveNodeList to activeNodeList and RecycleNode moves
  /// them back.
  /// </summary>
  private List<Node> activeNodeList, inActiveNodeList;
  //trigger
  private int triggerSpawnHammer, triggerSpawnBerserk;
  /// <summary>
  /// While true, AddNextObstacle appends only None nodes, so nothing new spawns behind the boss.
  /// </summary>
  private bool miniBossSpawned;
  private bool isShieldUsed;
  /// <summary>
  /// While true, bomb and gate hits cost nothing, as during berserk; power start sets it and clears
  /// it 1.5 s after finishing.
  /// </summary>
  private bool isVulnerable;
  private bool isEquipHammer;
  private TimerObj hammerClock;
  private bool isBerserk;

  //output
  public EnergyGauge energyGauge = null;
  public RuneGenerator runeGenerator = null;

  //gameplay state
  private GameState mGameState = GameState.None;

  //==================================================
  // OUT BOARD
  //==================================================
  //request
  private bool reqAttack = false;
  private bool reqJump = false;
  private bool reqRestart = false;
  private bool reqStartGame = false;
  /// <summary>
  /// False during the short lockout after a jump; CoStatePlay discards both kinds of request while
  /// it is false.
  /// </summary>
  private bool isCanJump = true;
  /// <summary>
  /// Limits the item-based revive offer in CoWaitForRestart to once per run.
  /// </summary>
  private bool isAlreadyRevive;

  //==================================================
  // COROUTINE INPUT
  //==================================================
  IEnumerator CoPreIntro() {
    yield return new WaitForSeconds(1f);
    gameState = GameState.Intro;
  }

  /// <summary>
  /// Waits 4.5 s for the intro, then enters Playing; the power start button is offered one second
  /// later through a TimerAlarm timer, and only if an ITEM_01 is owned.
  /// </summary>
  IEnumerator CoIntro() {
    yield return new WaitForSeconds(4.5f);
    if (playSFXCallback != null) { playSFXCallback((int)RadioController.SFX.WINK); }
    TimerAlarm.LazyTimer(1f, delegate() {
      if (VirtualCurrency.instance.GetCurrency((int)VCType.ITEM_01) > 0 && showPowerStartBtnCallback!=null) { showPowerStartBtnCallback(); }
    });
    gameState = GameState.Playing;
  }
  /// <summary>
  /// Runs through a name so CoInput-style StopCoroutine calls by name can reach it.
  /// </summary>
  public void ActivatePowerStart() { StartCoroutine("CoActivatePowerStart"); }
  /// <summary>
  /// Stops the player-driven loop and acts automatically every 0.1 s for 2.5 s, about 25 actions,
  /// with isVulnerable set so hazards cost nothing. Afterwards the play loop restarts and the gauge
  /// is refilled one second later.
  /// </summary>
  IEnumerator CoActivatePowerStart() {
    StopCoroutine("CoStatePlay");
    Test_Paticle.instance.ActivatePowerStartParticle();
    isVulnerable = true;
    var timepos = 0f;
    var duration = 2.5f;
    var interval = 0.1f;
    while (timepos < duration) {
      // Jumps only when a bomb is in front; every other node is attacked.
      if (obstacleList[0]._type == (int)ObstacleType.Monster) {
        CommandAttack();
      }else if (obstacleList[0]._type == (int)ObstacleType.Bomb) {
        CommandJump();
      }else {
        CommandAttack();
      }
      timepos += interval;
      yield return new WaitForSeconds(interval);
    }
    Test_Paticle.instance.DeactivatePowerStartParticle();
    // Protection lasts 1.5 s beyond the automatic phase.
    TimerAlarm.LazyTimer(1.5f, delegate() { isVulnerable = false; });

    // Request flags set by CoInput during the automatic phase are still pending and are handled as
    // soon as this loop resumes.
    StartCoroutine("CoStatePlay");
    yield return new WaitForSeconds(1f);
    energyGauge.FillGaugeFull();
  }

  /// <summary>
  /// Repeats the power start choice forever every COMMAND_JUMP_COOLDOWN seconds; any gameState
  /// change ends it, since each transition stops all coroutines.
  /// </summary>
  public void AutoPlay() { StartCoroutine("CoAutoPlay"); }
  IEnumerator CoAutoPlay() {
    while (true) {
      if (obstacleList[0]._type == (int)ObstacleType.Monster) {
        CommandAttack();
      }
      else if (obstacleList[0]._type == (int)ObstacleType.Bomb) {
        CommandJump();
      }
      else {
        CommandAttack();
      }
      yield return new WaitForSeconds(COMMAND_JUMP_COOLDOWN);
    }
  }
  
  /// <summary>
  /// Polls keys every frame while not paused. Requests set before the 0.25 s wait are cleared, and
  /// keys pressed during it are not read.
  /// </summary>
  IEnumerator CoInput() {
    reqAttack = false;
    reqJump = false;
    yield return new WaitForSeconds(0.25f);
    while (true) {
      if (!isPause) {
        // Joystick buttons 5 and 1 attack, 4 and 2 jump; A and D do the same on a keyboard.
        if (Input.GetKeyDown(KeyCode.JoystickButton5) || Input.GetKeyDown(KeyCode.JoystickButton1)) {
          RequestAttack();
        }
        if (Input.GetKeyDown(KeyCode.JoystickButton4) || Input.GetKeyDown(KeyCode.JoystickButton2)) {
          RequestJump();
        }
        if (Input.GetKeyDown(KeyCode.A)) {
          RequestAttack();
        }
        if (Input.GetKeyDown(KeyCode.D)) {
          RequestJump();
        }
        // W starts and S stops AutoPlay, only during Playing.
        if (gameState == GameState.Playing) {
          if (Input.GetKeyDown(KeyCode.W)) {
            StartCoroutine("CoAutoPlay");
          }
          if (Input.GetKeyDown(KeyCode.S)) {
            StopCoroutine("CoAutoPlay");
          }
        }

        // T turns every queued obstacle into a Monster; Q empties the gauge, which ends the run
        // through the Setup callback; R fills it.
        if (Input.GetKeyDown(KeyCode.T)) {
          ChangeAllObstacle(ObstacleType.Monster);
        }
        if (Input.GetKeyDown(KeyCode.Q)) {
          energyGauge.DrainByRatio(1);
        }
        if (Input.GetKeyDown(KeyCode.R)) {
          energyGauge.FillByRatio(1);
        }
      }
      yield return null;
    }
  }

  /// <summary>
  /// Waits one second after music stops, then asks for the lobby chapter.
  /// </summary>
  IEnumerator CoWaitForLobby() {
    yield return new WaitForSeconds(1f);
    if (changeChapterCallback != null) {
      changeChapterCallback((int)MasterDirector.Chapter.LOBBY);
    }
  }
  /// <summary>
  /// With an ITEM_00 owned and no revive used yet, this only raises waitForReviveCallback and ends,
  /// leaving Revive or PassRevive to other code. Otherwise it waits up to 2 s for the R key or
  /// RequestRestart, reviving if one comes, and calls PassRevive once time runs out.
  /// </summary>
  IEnumerator CoWaitForRestart() {
    float timepos = 0f;
    if (VirtualCurrency.instance.GetCurrency((int)VCType.ITEM_00) > 0 && !isAlreadyRevive) {
      if (waitForReviveCallback != null) {
        waitForReviveCallback();
      }
    } else {
      while (true) {
        if (Input.GetKeyDown(KeyCode.R) || reqRestart) {
          reqRestart = false;
          Revive();
          break;
        }
        yield return null;
        // timepos grows after the yield, so the check sees the frame time just waited.
        timepos += Time.deltaTime;
        if (timepos > 2f) {
          PassRevive();
          break;
        }
      }
    }
  }

  /// <summary>
  /// Refills the main gauge and returns to Playing half a second later, which restarts input and
  /// the play loop; the obstacle queue is left as it is.
  /// </summary>
  public void Revive() {
    RadioController.instance.PlaySong((int)RadioController.Song.Gameplay);
    TimerAlarm.LazyTimer(1f, delegate () {
      AnnouncerPanelController.instance.Display("Revive!!!", false, null);
    });
    energyGauge.Reset();
    TimerAlarm.LazyTimer(0.5f, delegate () {
      gameState = GameState.Playing;
      DoAnimation(AnimAction.IDLE);
    });
    Test_Paticle.instance.CreateHolyParticle();
    // Set right away so a second death in this run skips the revive offer.
    isAlreadyRevive = true;
  }
  /// <summary>
  /// Records the score, which may upload a new best, before asking for the result chapter.
  /// </summary>
  public void PassRevive() {
    CalculateScore();
    if (changeChapterCallback != null) { changeChapterCallback((int)MasterDirector.Chapter.RESULT); }
  }

  public void BackToMenu() { gameState = GameState.EndToMenu; }
  /// <summary>
  /// The timer is replaced on every call, so a fever taken during berserk extends it to a full 7 s
  /// from now; the mode display, particle and announcer run only on the first activation.
  /// </summary>
  public void ActivateBerserk() {
    if (berserkClock != null) { berserkClock.StopTimer(); }
    berserkClock = TimerAlarm.LazyTimer(BERSERK_DURATION,DeactivateBerserk);
    if (isBerserk) { return; }
    isBerserk = true;
    if (displayModeCallback != null) { displayModeCallback((int)KnightGameplayView.DisplayMode.FEVER); }
    Test_Paticle.instance.SetActiveBerserkParticle(true);
    TimerAlarm.LazyTimer(COMMAND_JUMP_COOLDOWN, () => {
      AnnouncerPanelController.instance.Display("Berserk Mode", true, null);
    });
  }
  public void DeactivateBerserk() {
    if (berserkClock != null) { berserkClock.StopTimer(); }
    // During the cutscene the display mode belongs to the boss fight, so it is not switched back
    // to NORMAL here.
    if (displayModeCallback != null && gameState != GameState.CutScene) { displayModeCallback((int)KnightGameplayView.DisplayMode.NORMAL); }
    Test_Paticle.instance.SetActiveBerserkParticle(false);
    isBerserk = false;
  }
  /// <summary>
  /// Same timer pattern as berserk: a new hammer restarts the 5 s clock and the visual is turned on
  /// only once.
  /// </summary>
  public void ActivateHammer() {
    if (hammerClock != null) { hammerClock.StopTimer(); }
    hammerClock = TimerAlarm.LazyTimer(HAMMER_DURATION,DeactivateHammer);
    if (isEquipHammer) { return; }
    Test_Paticle.instance.SetActiveHammer(true);
    isEquipHammer = true;
  }
  public void DeactivateHammer() {
    if (hammerClock != null) { hammerClock.StopTimer(); }
    // Plays the removal animation only if a hammer was actually on; Reset calls this too when none
    // is.
    if (isEquipHammer) { Test_Paticle.instance.DeactivateHammerWithAnim(); } else { Test_Paticle.instance.SetActiveHammer(false); }
    isEquipHammer = false;
  }
  //==================================================
  // CoBoard
  //==================================================
  IEnumerator CoStatePlay() {
    while (true) {
      if (!isPause) {
        // Requests arriving during the lockout are thrown away, not queued.
        if (!isCanJump) {
          reqAttack = false;
          reqJump = false;
        } else if (reqAttack) {
          CommandAttack();
          reqAttack = false;
          reqJump = false;
        }
        else if (reqJump) {
          isCanJump = false;
          TimerAlarm.LazyTimer(COMMAND_JUMP_COOLDOWN, delegate() {
            isCanJump = true;
          });
          CommandJump();
          reqAttack = false;
          reqJump = false;
        }
        // Drains drainRate points per second; at a rate of 10 on a 100-point gauge, a full gauge
        // empties in 10 s with no gains.
        DrainEnegyGaugeByTime();
        timeConsume += Time.deltaTime;
      }
      yield return null;
    }
  }
  /// <summary>
  /// Boss fight: clears everything but the boss, then runs a tug of war on a separate gauge for
  /// BOSS_TIME_DURATION seconds. A win scores, advances the theme and returns to Playing; a loss
  /// ends the run.
  /// </summary>
  IEnumerator CoStateCutScene() {
    if (displayScoreStackCallback != null) { displayScoreStackCallback(0); }
    RadioController.instance.PlaySong((int)RadioController.Song.Boss);
    // Only MiniBoss nodes remain afterwards, so obstacleList[0] below is the boss.
    RemoveAllObstacleExceptBoss();
    ClearAllTrashList();
    if (displayModeCallback != null) { displayModeCallback((int)KnightGameplayView.DisplayMode.CUTSCENE); }
    yield return new WaitForSeconds(0.25f);
    var announcerPanelController = AnnouncerPanelController.instance;

    announcerPanelController.Display("Boss\nBattle!!", true, delegate () {
      if (playSFXCallback != null) { playSFXCallback((int)RadioController.SFX.LAUGH); }
    }, 1f);
    yield return new WaitForSeconds(2f);
    var isWin = true;
    // Built with the default drain rate of 10 and a full 100-point gauge.
    var bossGauge = new EnergyGauge();
    var spinAnim = obstacleList[0]._anim;
    var timepos = 0f;
    var duration = BOSS_TIME_DURATION;
    var timeLeftScore = 0;
    // The fight starts at half, 50 of 100; the callbacks are assigned after this so the
    // constructor's full fill does not trigger them.
    bossGauge.DrainByRatio(0.5f);
    // Marks a loss and unhooks itself so it fires once.
    bossGauge.gaugeEmptyCallback = delegate () {
      isWin = false;
      bossGauge.gaugeEmptyCallback = null;
    };
    // Filling the gauge ends the fight early and earns a bonus in proportion to the time left.
    bossGauge.gaugeFullCallback = delegate () {
      //TIME LEFT SCORE!!
      timeLeftScore = Mathf.RoundToInt((((duration - timepos) / duration)) * BOSS_TIME_LEFT_SCORE);
      if (timeLeftScore<0) { timeLeftScore = 0; }
      timepos = duration; 
    };
    // Each frame the boss drains drainRate × deltaTime × BOSS_ATTACK_POWER and each frame with a
    // request fills drainRate × deltaTime × PLAYER_ATTACK_POWER, so one press is worth only one
    // frame's share.
    while (timepos < duration) {
      timepos += Time.deltaTime;
      if (bossGaugeCallback != null) { bossGaugeCallback(bossGauge.GetEnergyRatio()); }
      // Reaching zero ends the loop at once; the empty callback has already set isWin to false.
      if (bossGauge.DrainByValue(bossGauge.drainRate * (Time.deltaTime * BOSS_ATTACK_POWER))) {
        break;
      }
      timeConsume += Time.deltaTime;
      // Jump presses count as attacks here, but not while paused.
      if (reqAttack || (reqJump && !isPause)) {
        bossGauge.FillByValue(bossGauge.drainRate * (Time.deltaTime * PLAYER_ATTACK_POWER));
        IncreaseCombo();
        spinAnim.PerformCustomAnim(0);
        if (playSFXCallback != null) { playSFXCallback((int)RadioController.SFX.SLASH_JUMP); }
        DoAnimation(AnimAction.ATTACK);
        reqAttack = false;
        reqJump = false;
      }

      // W ends the fight as if time ran out.
      if (Input.GetKeyDown(KeyCode.W)) { timepos = duration; }
      yield return null;
    }
    // Scored on the gauge ratio at the end, with multiplier 1: ending at 0.8 gives 0.8 ×
    // BOSS_MAX_SCORE, and a loss ends at 0, so it adds nothing.
    var bossScore = Mathf.RoundToInt(bossGauge.GetEnergyRatio() * BOSS_MAX_SCORE);
    scoreManager.AddScore((int)GameMode.MODE.NORMAL, bossScore,1);
    scoreManager.AddScore((int)GameMode.MODE.NORMAL, timeLeftScore, 1);
    if (isWin) {
      energyGauge.FillByRatio(ENERGY_GAIN_BOSS);
      RadioController.instance.Stop();
      TimerAlarm.LazyTimer(1f, delegate () { RadioController.instance.PlaySFX((int)RadioController.SFX.WIN); });
      TimerAlarm.LazyTimer(2f, delegate () { RadioController.instance.CrossFadeSong((int)RadioController.Song.Gameplay); });
      if (bossResultCallback != null) { bossResultCallback(); }
      DoAnimation(AnimAction.ATTACK);
      // Slow motion; WaitForSeconds runs on scaled time, so the 0.06 s and 0.18 s waits below last
      // 0.24 s and 0.72 s of real time.
      Time.timeScale = 0.25f;
      yield return new WaitForSeconds(0.06f);
      DoAnimation(AnimAction.ATTACK);
      // All remaining obstacles, the boss included, are removed when this animation finishes.
      spinAnim.Play(delegate {
        RemoveAllObstacle();
      }, 1, 0);
      yield return new WaitForSeconds(0.18f);
      Time.timeScale = 1f;
      if (cameraShakeCallback != null) { cameraShakeCallback(0); }
      if (playSFXCallback != null) { playSFXCallback((int)RadioController.SFX.SMALL_EXPLOSION); }

      yield return new WaitForSeconds(1f);

      if (timeLeftScore == 0) {
        announcerPanelController.Display("Boss Score\n" + bossScore, false, null, 1f);
      } else {
        announcerPanelController.Display("Boss Score\n" + bossScore, false, delegate () {
          announcerPanelController.Display("Fast Kill Score\n" + timeLeftScore, false, null, 1f);
        }, 1f);
        yield return new WaitForSeconds(1f);
      }
      yield return new WaitForSeconds(1.5f);
      StageSaperatorPanel.instance.Show();
      yield return new WaitForSeconds(2f);
      // The view gets the next theme before IncreaseThemeIndex runs below; a mini boss only spawns
      // while themeIndex is below MAX_THEME - 1, so the value passed is at most 7.
      loadNewThemeCallback(themeIndex + 1);
      yield return new WaitForSeconds(1f);
      // Refills the emptied queue with MAX_NODE_LINE Monster nodes past the current playerVPos.
      RefreshAllObstacle();
      if (displayModeCallback != null) { displayModeCallback((int)KnightGameplayView.DisplayMode.NORMAL); }
    }
    else {
      if (cameraShakeCallback != null) { cameraShakeCallback(0); }
      if (playSFXCallback != null) { playSFXCallback((int)RadioController.SFX.SMALL_EXPLOSION); }
      DoAnimation(AnimAction.DIE);
      yield return new WaitForSeconds(1f);
      announcerPanelController.Display("Defeat", false, null, 1f);
    }
    reqAttack = false;
    reqJump = false;
    yield return new WaitForSeconds(0.25f);
    StageSaperatorPanel.instance.Hide();
    // Advances the theme, resets the drain rate and the spawn triggers relative to the current
    // playerVPos, then resumes play; triggerMiniBoss was already moved on at spawn.
    if (isWin) {
      IncreaseThemeIndex();
      energyGauge.drainRate = ENERGY_DRAIN_RATE;
      ResetTriggerSpawnHeart();
      ResetTriggerSpawnHammer();
      ResetTriggerSpawnBerserk();
      if (showTownSignCallback != null) { showTownSignCallback(.5f); }
      if (displayModeCallback != null) { displayModeCallback((int)KnightGameplayView.DisplayMode.NORMAL); }
      yield return new WaitForSeconds(1.5f);
      gameState = GameState.Playing;
      if (displayScoreStackCallback!=null) { displayScoreStackCallback(scoreStackLevel + 1); }
    } else {
      gameState = GameState.End;
      if (explosionCallback != null) { explosionCallback(0); }
      if (playSFXCallback != null) { playSFXCallback((int)RadioController.SFX.LARGE_EXPLOSION); }
    }
    // Lets AddNextObstacle pick normal obstacles again.
    miniBossSpawned = false;
  }

  //==================================================
  // CLASS NODE
  //==================================================
  class Node {
    public int _type, _param;
    public int _vpos;
    public SpinAnimation _anim = null;
    public CW_SmartShadowGenerator.NodeObj shadowNode;

    public Node() {

    }
    public Node(int __type, int __param, SpinAnimation __anim) {
      _type = __type;
      _param = __param;
      _anim = __anim;
    }
  }

  //==================================================
  // CLASS ENERGY GAUGE
  //==================================================
  public class EnergyGauge {
    public const float INIT_MAX_GAUGE = 100f;
    /// <summary>
    /// An instance field so the constructor can set it; ResetDrainRate returns drainRate to it.
    /// </summary>
    public float INIT_DRAIN_RATE = 10f;
    public float gauge, maxGauge , drainRate;
    /// <summary>
    /// For example, 25 of 100 gives 0.25.
    /// </summary>
    public float GetEnergyRatio() { return gauge / maxGauge; }
    public CallbackDelegate gaugeEmptyCallback, gaugeFullCallback;
    public EnergyGauge(float _initDrainRate) { INIT_DRAIN_RATE = _initDrainRate; Reset(); }
    public EnergyGauge() { Reset(); }

    public void Reset() { ResetMaxGauge(); FillGaugeFull(); ResetDrainRate(); }
    public void ResetMaxGauge() { maxGauge = INIT_MAX_GAUGE; }
    public void ResetDrainRate() { drainRate = INIT_DRAIN_RATE; }

    /// <summary>
    /// Also fires the full callback, so Reset raises it too.
    /// </summary>
    public void FillGaugeFull() { gauge = maxGauge; if (gaugeFullCallback != null) { gaugeFullCallback(); } }

    /// <summary>
    /// With gauge 5 and a drain of 8, gauge is clamped to 0, the empty callback fires, and true is
    /// returned.
    /// </summary>
    public bool DrainByValue(float _value) {
      gauge -= _value;
      if (gauge <= 0) {
        gauge = 0;
        if (gaugeEmptyCallback != null) { gaugeEmptyCallback(); }
        return true;
      } return false;
    }
    /// <summary>
    /// The ratio is a share of maxGauge: 0.2 on a 100-point gauge drains 20.
    /// </summary>
    public bool DrainByRatio(float ratio) { return DrainByValue(maxGauge * ratio); }

    public bool FillByValue(float _value) {
      gauge += _value;
      if (gauge >= maxGauge) {
        gauge = maxGauge;
        if (gaugeFullCallback != null) { gaugeFullCallback(); }
        return true;
      } return false;
    }
    public bool FillByRatio(float ratio) { return FillByValue(maxGauge * ratio); }
  }

  //==================================================
  // CLASS RUNE GENERATOR
  //==================================================
  public class RuneGenerator {
    private const int RUNE_VPOS_RANGE = 20;
    /// <summary>
    /// Five letters, so indices run 0..4 in the deck and in the collect list.
    /// </summary>
    public char[] runeCode = {'F','E','V','E','R'};
    private int runeTriggerVPos;
    private List<int> runeDeckList;
    private List<int> shuffleList;
    private List<int> runeLeftToCollectList;
    public RuneGenerator() {
      runeDeckList = new List<int>();
      shuffleList = new List<int>();
      runeLeftToCollectList = new List<int>();
      Reset();
    }
    public string GetRuneCode(int index) {
      // An index past the end gives an empty string.
      if (index >= runeCode.Length) { return string.Empty; }
      return runeCode[index].ToString();
    }
    /// <summary>
    /// Peeks at the front of the deck, dealing a new shuffle when it is empty.
    /// </summary>
    public int GetRuneIndex() {
      if (runeDeckList.Count == 0) { FillDeckWithShuffleItem(); }
      return runeDeckList[0];
    }
    /// <summary>
    /// On an empty deck this deals a fresh shuffle and removes nothing, so the next peek gets a
    /// full deck.
    /// </summary>
    public void ConsumeRune() {
      if (runeDeckList.Count == 0) { FillDeckWithShuffleItem(); }
      else { runeDeckList.RemoveAt(0); }
     
    }
    /// <summary>
    /// Draws a random remaining index each round until one is left, then appends that one, so the
    /// deck holds each index exactly once in random order; a run might deal 3, 0, 4, 1, 2.
    /// </summary>
    public void FillDeckWithShuffleItem() {
      runeDeckList.Clear();
      shuffleList.Clear();
      for (var i = 0; i < runeCode.Length; i++) { shuffleList.Add(i); }
      var itemIndex = 0;
      while (shuffleList.Count > 1) {
        itemIndex = UnityEngine.Random.Range(0, shuffleList.Count);
        runeDeckList.Add(shuffleList[itemIndex]);
        shuffleList.RemoveAt(itemIndex);
      }
      runeDeckList.Add(shuffleList[0]);
      shuffleList.Clear();
    }
    
    /// <summary>
    /// Reset puts the trigger at 20; EventRuneTrigger then stays true for any vpos of 20 or more
    /// until this moves it to 40.
    /// </summary>
    public void IncreaseNextTriggerPos() { runeTriggerVPos += RUNE_VPOS_RANGE; }
    public bool EventRuneTrigger(int vpos) {
      if (vpos >= runeTriggerVPos) { return true; } return false;
    }
    /// <summary>
    /// Removing an index already collected changes nothing; true comes back only when the last
    /// missing index goes, and the list is refilled for the next set.
    /// </summary>
    public bool CollectRune(int index) {
      runeLeftToCollectList.Remove(index);
      if (runeLeftToCollectList.Count == 0) {
        ResetRuneLeftToCollect();
        return true;
      } return false;
    }
    public void ResetRuneLeftToCollect() {
      runeLeftToCollectList.Clear();
      for (var i = 0; i < runeCode.Length; i++) { runeLeftToCollectList.Add(i); }
    }
    public void Reset() {
      runeTriggerVPos = RUNE_VPOS_RANGE;
      FillDeckWithShuffleItem();
      ResetRuneLeftToCollect();
    }
  }
  
  //==================================================
  // MAIN
  //==================================================
  public static KnightGameplay00 Instance {
    get {
      if (resourcesPath == null) { resourcesPath = "KnightGameplay Module"; }
      return InternalCallInstance;
    }
  }
  protected override void Initialize() {
    //LOGIC INIT
    levelData = new KnightLevelData();
    triggerMiniBoss = TRIGGER_MINIBOSS_DISTANCE;
    playerVPos = 0;
    combo = 0;
    maxCombo = 0;
    themeIndex = 0;
    scoreStackLevel = 0;
    timeConsume = 0f;

    mGameState = GameState.None;

    reqAttack =
    reqJump =
    reqRestart =
    reqStartGame = false;

    isCanJump = true;
    isAlreadyRevive = false;
    miniBossSpawned = false;
    isShieldUsed = false;
    isVulnerable = false;
    isBerserk = false;
    isEquipHammer = false;
    berserkClock = null;

    obstacleList = new List<Node>();
    trashList = new List<Node>();
    
    // The main gauge's drain rate comes from theme 0 and is restored to this value by every
    // energyGauge.Reset.
    energyGauge = new EnergyGauge(ENERGY_DRAIN_RATE);
    runeGenerator = new RuneGenerator();
    //RECYCLE INIT
    InitNodeList();
    ResetTriggerSpawnHeart();
    ResetTriggerSpawnHammer();
    ResetTriggerSpawnBerserk();
  }

  protected override void Linkage() {

  }

  /// <summary>
  /// An empty main gauge ends the run: die animation, explosion, End state and time-out display.
  /// CommandAttack and CommandJump also set End themselves when a drain empties the gauge; the
  /// setter ignores the repeat.
  /// </summary>
  public override void Setup() {
    energyGauge.gaugeEmptyCallback = delegate () {
      DoAnimation(AnimAction.DIE);
      if (explosionCallback != null) { explosionCallback(0); }
      gameState = GameState.End;
      if (playSFXCallback != null) { playSFXCallback((int)RadioController.SFX.TIME_OUT); }
      if (displayTimeoutCallback != null) { displayTimeoutCallback(); }
    };
  }

  /// <summary>
  /// Brings the run back to its start: counters, flags, items, gauge, runes, spawn triggers and
  /// score round are reset, coroutines stopped, and queued nodes returned to the pool before
  /// restartCallback tells the view.
  /// </summary>
  public override void Reset() {
    playerVPos = 0;
    combo = 0;
    scoreStackLevel = 0;
    themeIndex = 0;
    maxCombo = 0;
    timeConsume = 0f;
    gameState = GameState.None;

    reqAttack =
    reqJump =
    reqRestart =
    reqStartGame = false;

    isCanJump = true;
    miniBossSpawned = false;
    isAlreadyRevive = false;
    isShieldUsed = false;
    isVulnerable = false;
    // Turned off before Test_Paticle.instance.Reset, while the hammer flag is still known.
    DeactivateHammer();
    Test_Paticle.instance.Reset();
    isBerserk = false;
    // Stops the berserk timer directly without calling DeactivateBerserk, so no display mode
    // change is sent.
    if (berserkClock != null) { berserkClock.StopTimer(); berserkClock = null; }
    energyGauge.Reset();
    runeGenerator.Reset();

    triggerMiniBoss = TRIGGER_MINIBOSS_DISTANCE;
    ResetTriggerSpawnHeart();
    ResetTriggerSpawnHammer();
    ResetTriggerSpawnBerserk();
    scoreManager.ResetRound();

    // gameState is already None at this point, and that transition starts no coroutine.
    StopAllCoroutines();

    obstacleList.Clear();
    trashList.Clear();
    
    // Every node FetchNode took from the pool goes back to inActiveNodeList.
    RecycleAllNode();

    if (restartCallback != null) { restartCallback(); }
  }

  #region UI
  protected override void WindowOnGUI() {
  }
  #endregion

  #region Input
  /// <summary>
  /// Each request clears the other, so only the latest input before the next frame counts.
  /// </summary>
  public void RequestAttack() { reqAttack = true; reqJump = false; }
  public void RequestJump() { reqAttack = false; reqJump = true; }
  public void RequestStartGame() { reqStartGame = true; }
  public void RequestRestart() { reqRestart = true; }
  #endregion Input

  #region Output
  public int GetScore() { return 0; }
  public int GetBestScore() { return 0; }
  public int GetThemeIndex() { return themeIndex; }
  public int GetMaxTheme() { return MAX_THEME; }
  #endregion Output
  //==================================================
  // START GAME
  //==================================================
  public GameState gameState {
    get { return mGameState; }
    set {
      if (mGameState == value) { return; }
      mGameState = value;
      Test_Paticle.instance.DeactivateNullStone();
      if (mGameState == GameState.PreIntro) {
        StartCoroutine("CoPreIntro");
      }
      else if (mGameState == GameState.Intro) {
        PossibilityManager.Instance.LoadOrder(themeIndex);
        StopAllCoroutines();
        obstacleList.Clear();
        // Intro fills the queue with MAX_NODE_LINE Monster nodes at playerVPos + 1 through
        // playerVPos + 10.
        for (var i = 0; i < MAX_NODE_LINE; i++) {
          obstacleList.Add(FetchNode((int)ObstacleType.Monster, 0, playerVPos + i + 1));
          if (addObstacleCallback != null) { addObstacleCallback(obstacleList[obstacleList.Count-1]._type); }
        }
        StartCoroutine("CoIntro");
      }else if (mGameState == GameState.Playing) {
        if (displayModeCallback != null) { displayModeCallback((int)KnightGameplayView.DisplayMode.NORMAL); }
        if (isHasNullShield) { Test_Paticle.instance.CreateNullStone(); }
        StopAllCoroutines();
        StartCoroutine("CoInput");
        StartCoroutine("CoStatePlay");
      }
      else if (mGameState == GameState.CutScene) {
        // Loads the spawn order of the next theme, which applies once the boss is beaten.
        PossibilityManager.Instance.LoadOrder(themeIndex+1);
        StopAllCoroutines();
        StartCoroutine("CoInput");
        StartCoroutine("CoStateCutScene");
      }
      else if (mGameState == GameState.End) {
        DeactivateBerserk();
        RadioController.instance.Stop();
        if (displayScoreStackCallback != null) { displayScoreStackCallback(0); }
        StopAllCoroutines();
        StartCoroutine("CoWaitForRestart");
      }else if (mGameState == GameState.EndToMenu) {
        RadioController.instance.Stop();
        StopAllCoroutines();
        StartCoroutine("CoWaitForLobby");
      }
      if (changeStateCallback != null) { changeStateCallback((int)mGameState); }
    }
  }

  /// <summary>
  /// Resolves the node directly in front. Pickups apply their effect and vanish, monsters die for
  /// energy, score and combo, shields lose one hit per attack, a mini boss opens the cutscene, and
  /// bombs hurt unless protected; every case that clears the node advances by one through
  /// AddNextNode.
  /// </summary>
  public void CommandAttack() {
    if (obstacleList[0]._type == (int)ObstacleType.ENTITY_FEVER
      || obstacleList[0]._type == (int)ObstacleType.ENTITY_COIN
      || obstacleList[0]._type == (int)ObstacleType.ENTITY_HAMMER) {
      // A coin taken by attack pays COIN_GAIN_AMOUNT for the theme, while CommandJump pays a fixed
      // 50.
      if (obstacleList[0]._type == (int)ObstacleType.ENTITY_FEVER) {
        ActivateBerserk();
      } else if (obstacleList[0]._type == (int)ObstacleType.ENTITY_COIN) {
        AddCoins(COIN_GAIN_AMOUNT);
        obstacleList[0]._anim.SpawnParticle(0, Vector3.zero);
      } else if (obstacleList[0]._type == (int)ObstacleType.ENTITY_HAMMER) {
        ActivateHammer();
        obstacleList[0]._anim.SpawnParticle(0, Vector3.zero);
      }
      var go = obstacleList[0]._anim.gameObject;
      DoAnimation(AnimAction.ATTACK);
      if (playSFXCallback != null) { playSFXCallback((int)RadioController.SFX.WINK); }
      if (recycleObstacleCallback != null) { recycleObstacleCallback(go); }
      // _anim is cleared before advancing so AddNextObstacle does not move this node into
      // trashList; its visual is already handed to recycleObstacleCallback.
      obstacleList[0]._anim = null;
      AddNextNode();
    }else if (obstacleList[0]._type == (int)ObstacleType.ENTITY_HEART) {
      var go = obstacleList[0]._anim.gameObject;
      DoAnimation(AnimAction.ATTACK);
      if (playSFXCallback != null) { playSFXCallback((int)RadioController.SFX.WINK); }
      obstacleList[0]._anim.SpawnParticle(0, Vector3.zero);
      if (recycleObstacleCallback != null) { recycleObstacleCallback(go); }
      obstacleList[0]._anim = null;
      AddNextNode();
      energyGauge.FillByRatio(ENERGY_GAIN_SANDCLOCK);
    }
    else if (obstacleList[0]._type == (int)ObstacleType.Monster) {
      // Monster visual plays its death animation and is recycled when that ends.
      energyGauge.FillByRatio(ENERGY_GAIN_PER_OBSTACLE);
      var go = obstacleList[0]._anim.gameObject;
      obstacleList[0]._anim.Play(delegate {
        if (recycleObstacleCallback != null) { recycleObstacleCallback(go); }
      }, 1f, 0f);
      obstacleList[0]._anim = null;
      AddNextNode();
      DoAnimation(AnimAction.ATTACK);
      if (playSFXCallback != null) { playSFXCallback((int)RadioController.SFX.SLASH_JUMP); }
      scoreManager.AddScore((int)GameMode.MODE.NORMAL, levelData.GetScoreBeatMonster(themeIndex),scoreMultiplier);
      IncreaseCombo();
    } else if (obstacleList[0]._type == (int)ObstacleType.Mons_Shield
      || obstacleList[0]._type == (int)ObstacleType.Mons_Shield_A
      || obstacleList[0]._type == (int)ObstacleType.Mons_Shield_WOOD) {
      // _param counts wall hits left; AddNextObstacle sets 7 for Mons_Shield, 3 for
      // Mons_Shield_WOOD and 0 for Mons_Shield_A.
      var spinAnim = obstacleList[0]._anim;
      // With hammer or berserk, every remaining stage animation from the current _param down to -1
      // is played at once, leaving _param at -2, so the shield dies on this attack; with
      // Mons_Shield at 7 that is nine animation calls. Since _param is then below 0, the
      // wall-break score and wall sound are skipped.
      if (isEquipHammer || isBerserk) {
        while (obstacleList[0]._param >= -1) {
          spinAnim.PerformCustomAnim(obstacleList[0]._param);
          obstacleList[0]._param--;
        }
        if (obstacleList[0]._type != (int)ObstacleType.Mons_Shield_A) {
          TimerAlarm.LazyTimer(0.1f, delegate () {
            Test_Paticle.instance.CreateHammerParticle();
          });
        }
      }else {
        spinAnim.PerformCustomAnim(obstacleList[0]._param);
      }
      // Wall sounds play only while a wall stage is still being hit.
      if (obstacleList[0]._param >= 0) {
        if (obstacleList[0]._type == (int)ObstacleType.Mons_Shield) {
          if (playSFXCallback != null) { playSFXCallback((int)RadioController.SFX.WOOD); }
        }
        else if (obstacleList[0]._type == (int)ObstacleType.Mons_Shield_A) {
          if (playSFXCallback != null) { playSFXCallback((int)RadioController.SFX.BELL); }
        }
        else if (obstacleList[0]._type == (int)ObstacleType.Mons_Shield_WOOD) {
          if (playSFXCallback != null) { playSFXCallback((int)RadioController.SFX.WOOD); }
        }
      }
      // A shield at -1 or below dies on this attack: energy gain, the type's kill score, and one
      // step forward.
      if (obstacleList[0]._param < 0) {
        var shieldType = obstacleList[0]._type;
        var go = obstacleList[0]._anim.gameObject;
        obstacleList[0]._anim.Play(delegate {
          if (recycleObstacleCallback != null) { recycleObstacleCallback(go); }
        }, 1f, 0f);
        obstacleList[0]._anim = null;
        AddNextNode();
        energyGauge.FillByRatio(ENERGY_GAIN_PER_OBSTACLE);
        if (shieldType == (int)ObstacleType.Mons_Shield) {
          scoreManager.AddScore((int)GameMode.MODE.NORMAL, levelData.GetScoreBeatMonsterBehindBrickWall(themeIndex), scoreMultiplier);
        }
        else if (shieldType == (int)ObstacleType.Mons_Shield_A) {
          scoreManager.AddScore((int)GameMode.MODE.NORMAL, levelData.GetScoreBeatMonsterShield(themeIndex), scoreMultiplier);
        }
        else if (shieldType == (int)ObstacleType.Mons_Shield_WOOD) {
          scoreManager.AddScore((int)GameMode.MODE.NORMAL, levelData.GetScoreBeatMonsterBehindWoodWall(themeIndex), scoreMultiplier);
        }
      }else if (obstacleList[0]._param == 0 ) {
        if (obstacleList[0]._type == (int)ObstacleType.Mons_Shield) {
          scoreManager.AddScore((int)GameMode.MODE.NORMAL, levelData.GetScoreBreakBrickWall(themeIndex), scoreMultiplier);
        }else if (obstacleList[0]._type == (int)ObstacleType.Mons_Shield_A) {
        }else if (obstacleList[0]._type == (int)ObstacleType.Mons_Shield_WOOD) {
          scoreManager.AddScore((int)GameMode.MODE.NORMAL, levelData.GetScoreBreakWoodWall(themeIndex), scoreMultiplier);
        }

      }
      obstacleList[0]._param--;
      scoreManager.AddScore((int)GameMode.MODE.NORMAL, levelData.GetScoreBeatMonster(themeIndex), scoreMultiplier);
      IncreaseCombo();
      DoAnimation(AnimAction.ATTACK);
      if (playSFXCallback != null) { playSFXCallback((int)RadioController.SFX.SLASH_JUMP); }
    } else if (obstacleList[0]._type == (int)ObstacleType.MiniBoss) {
      energyGauge.FillByRatio(ENERGY_GAIN_PER_OBSTACLE);
      gameState = GameState.CutScene;
    } else if (obstacleList[0]._type == (int)ObstacleType.Bomb) {
      if (cameraShakeCallback != null) { cameraShakeCallback(0); }
      var spinAnim = obstacleList[0]._anim;
      spinAnim.Explode();
      if (recycleObstacleCallback != null) { recycleObstacleCallback(spinAnim.gameObject); }
      obstacleList[0]._anim = null;
      // Berserk or power start absorbs the bomb without using a shield; otherwise a held shield is
      // spent before any damage.
      if (isVulnerable || isBerserk) {
        Test_Paticle.instance.CreateNullStoneFail();
      }
      else if (isHasNullShield) {
        ConsumeNullShield();
        Test_Paticle.instance.CreateNullStoneFail();
      }
      else {
        Handheld.Vibrate();
        scoreManager.SubtractScore((int)GameMode.MODE.NORMAL, -levelData.GetScoreHitBomb(themeIndex));
        BreakCombo();
        // An emptying drain ends the run here, after one step forward so the bomb is left behind.
        if (energyGauge.DrainByRatio(ENERGY_DRAIN_PER_OBSTACLE)) {
          AddNextNode();
          gameState = GameState.End;
          DoAnimation(AnimAction.DIE);
          if (playSFXCallback != null) { playSFXCallback((int)RadioController.SFX.LARGE_EXPLOSION); }
          return;
        }
      }
      AddNextNode();
      DoAnimation(AnimAction.ATTACK);
      if (playSFXCallback != null) { playSFXCallback((int)RadioController.SFX.SMALL_EXPLOSION); }
    } else if (obstacleList[0]._type == (int)ObstacleType.Gate) {
      energyGauge.FillByRatio(ENERGY_GAIN_PER_OBSTACLE);
      AddNextNode();
      DoAnimation(AnimAction.ATTACK);
      if (playSFXCallback != null) { playSFXCallback((int)RadioController.SFX.SLASH_JUMP); }
    } else {
      energyGauge.FillByRatio(ENERGY_GAIN_PER_OBSTACLE);
      AddNextNode();
      DoAnimation(AnimAction.ATTACK);
      if (playSFXCallback != null) { playSFXCallback((int)RadioController.SFX.SLASH_JUMP); }
    }
  }
  /// <summary>
  /// Runs the upload only for a new record. The network panel hides either on
  /// finishSaveScoreCallback or after a 3 s timeout, whichever comes first, and each path disarms
  /// the other; UpdateNewRecord runs whether or not there was a record.
  /// </summary>
  private void CalculateScore() {
    if (scoreManager.CheckIfNewRecord((int)GameMode.MODE.NORMAL)) {
      if (newRecordCallback != null) { newRecordCallback(scoreManager.GetScore((int)GameMode.MODE.NORMAL)); }
      if (LevelDataPlayerIO.instance.GetIsConnected()) {
        NetworkPanel.instance.Show("Saving Best Score . . .");
        LevelDataPlayerIO.instance.TestSendHighScore(JalnovexFacebookAPI.Instance.userProfileID, 
          scoreManager.GetScore((int)GameMode.MODE.NORMAL));
        // The timeout also clears the finish callback, so a late reply does not act.
        var saveTimeout = TimerAlarm.LazyTimer(3f, delegate () {
          NetworkPanel.instance.Hide();
          LevelDataPlayerIO.instance.finishSaveScoreCallback = null;
        });
        // A reply in time stops the timeout.
        LevelDataPlayerIO.instance.finishSaveScoreCallback = delegate () {
          NetworkPanel.instance.Hide();
          if (saveTimeout != null) { saveTimeout.StopTimer(); }
          saveTimeout = null;
        };
      } else {
        NetworkPanel.instance.Show("Can't connect to playerIO");
        TimerAlarm.LazyTimer(2f, delegate () {
          NetworkPanel.instance.Hide();
        });
        Debug.LogError("Can't connect to playerIO");
      }
    } scoreManager.UpdateNewRecord((int)GameMode.MODE.NORMAL);
  }

  /// <summary>
  /// Jumps over the front node and lands on the second, so most cases advance twice. A gate in
  /// front, a shield still walled, or a mini boss stops the jump early, and the outcome otherwise
  /// depends on obstacleList[1].
  /// </summary>
  public void CommandJump() {
    Test_Paticle.instance.CreateSmokeParticle();
    // A floating heart in front is collected on the way up; the method goes on, and its node is
    // then passed over by the checks below.
    if (obstacleList[0]._type == (int)ObstacleType.ENTITY_HEART_FLOAT) {
      energyGauge.FillByRatio(ENERGY_GAIN_SANDCLOCK);
      if (playSFXCallback != null) { playSFXCallback((int)RadioController.SFX.WINK); }
      obstacleList[0]._anim.SpawnParticle(1, Vector3.zero);
      if (recycleObstacleCallback != null) { recycleObstacleCallback(obstacleList[0]._anim.gameObject); }
      obstacleList[0]._anim = null;
    }
    // A shield with wall stages left blocks the jump: only the animation plays and nothing
    // advances.
    if (obstacleList[0]._type == (int)ObstacleType.Mons_Shield
      || obstacleList[0]._type == (int)ObstacleType.Mons_Shield_A
      || obstacleList[0]._type == (int)ObstacleType.Mons_Shield_WOOD) {
      if (obstacleList[0]._param >= 0) {
        DoAnimation(AnimAction.JUMP);
        return;
      }
    }

    // Jumping into a gate is a hit: same protection, penalty and death rules as attacking a bomb,
    // then one step forward.
    if (obstacleList[0]._type == (int)ObstacleType.Gate) {
      if (cameraShakeCallback != null) { cameraShakeCallback(0); }
      obstacleList[0]._anim.Explode();
      if (isVulnerable || isBerserk) {
        Test_Paticle.instance.CreateNullStoneFail();
      }
      else if (isHasNullShield) {
        ConsumeNullShield();
        Test_Paticle.instance.CreateNullStoneFail();
      }
      else {
        Handheld.Vibrate();
        scoreManager.SubtractScore((int)GameMode.MODE.NORMAL, -levelData.GetScoreHitGate(themeIndex));
        BreakCombo();
        if (energyGauge.DrainByRatio(ENERGY_DRAIN_PER_OBSTACLE)) {
          AddNextNode();
          DoAnimation(AnimAction.JUMP_DIE);
          gameState = GameState.End;
          if (playSFXCallback != null) { playSFXCallback((int)RadioController.SFX.LARGE_EXPLOSION); }
          return;
        }
      }
      AddNextNode();
      DoAnimation(AnimAction.JUMP);
      if (playSFXCallback != null) { playSFXCallback((int)RadioController.SFX.SMALL_EXPLOSION); }
      return;
    } else if (obstacleList[0]._type == (int)ObstacleType.MiniBoss) {
      //Run start boss script
      gameState = GameState.CutScene;
      // A mini boss in front starts the cutscene with no step forward.
      return;
    }else  if (obstacleList[1]._type == (int)ObstacleType.Mons_Shield
      || obstacleList[1]._type == (int)ObstacleType.Mons_Shield_A
      || obstacleList[1]._type == (int)ObstacleType.Mons_Shield_WOOD) {
      // CommandAttack acts on obstacleList[0], so with a shield second the front node is resolved
      // as an attack and only the jump animation differs.
      CommandAttack();
      DoAnimation(AnimAction.JUMP);
      return;
    } else if (obstacleList[1]._type == (int)ObstacleType.Monster) {
      // The landed-on monster dies with a slower, delayed animation, and the player moves two
      // steps; the front node, if its visual is still attached, goes to trashList on the first
      // step.
      var go = obstacleList[1]._anim.gameObject;
      obstacleList[1]._anim.Play(delegate {
        if (recycleObstacleCallback != null) { recycleObstacleCallback(go); }
      }, 2f, 0.3f);
      obstacleList[1]._anim = null;
      AddNextNode();
      AddNextNode();
      DoAnimation(AnimAction.JUMP);
      if (playSFXCallback != null) { playSFXCallback((int)RadioController.SFX.JUMP); }
      scoreManager.AddScore((int)GameMode.MODE.NORMAL, levelData.GetScoreBeatMonster(themeIndex),scoreMultiplier);
      IncreaseCombo();
    } else if (obstacleList[1]._type == (int)ObstacleType.ENTITY_FEVER
      || obstacleList[1]._type == (int)ObstacleType.ENTITY_COIN
      || obstacleList[1]._type == (int)ObstacleType.ENTITY_HAMMER) {
      // Pickups on the landing node apply at once, while their visual is removed after 0.3 s;
      // fever skips the particle.
      if (obstacleList[1]._type == (int)ObstacleType.ENTITY_FEVER) {
        ActivateBerserk();
      } else if (obstacleList[1]._type == (int)ObstacleType.ENTITY_COIN) {
        AddCoins(50);
      } else if (obstacleList[1]._type == (int)ObstacleType.ENTITY_HAMMER) {
        ActivateHammer();
        obstacleList[1]._anim.SpawnParticle(0, Vector3.zero);
      }
      // Captured before the node moves on, since obstacleList[1] will hold another node when the
      // timer fires.
      var spawnParticle = obstacleList[1]._type != (int)ObstacleType.ENTITY_FEVER;
      var spinAnim = obstacleList[1]._anim;
      TimerAlarm.LazyTimer(.3f, delegate () {
        if (recycleObstacleCallback != null) { recycleObstacleCallback(spinAnim.gameObject); }
        if (playSFXCallback != null) { playSFXCallback((int)RadioController.SFX.WINK); }
        if (spawnParticle) { spinAnim.SpawnParticle(0, Vector3.zero); }
      });
      obstacleList[1]._anim = null;
      DoAnimation(AnimAction.JUMP);
      AddNextNode();
      AddNextNode();
    } else if (obstacleList[1]._type == (int)ObstacleType.ENTITY_HEART
      || obstacleList[1]._type == (int)ObstacleType.ENTITY_HEART_FLOAT) {
      // Either heart type collected by landing gives the same ENERGY_GAIN_SANDCLOCK refill.
      var spinAnim = obstacleList[1]._anim;
      TimerAlarm.LazyTimer(.3f, delegate () {
        if (recycleObstacleCallback != null) { recycleObstacleCallback(spinAnim.gameObject); }
        if (playSFXCallback != null) { playSFXCallback((int)RadioController.SFX.WINK); }
        spinAnim.SpawnParticle(0, Vector3.zero);
      });
      obstacleList[1]._anim = null;
      DoAnimation(AnimAction.JUMP);
      AddNextNode();
      AddNextNode();
      energyGauge.FillByRatio(ENERGY_GAIN_SANDCLOCK);
    } else if (obstacleList[1]._type == (int)ObstacleType.Bomb) {
      // Landing on a bomb moves two steps before damage is applied, so a fatal hit leaves the
      // player past it; the explosion visual comes 0.3 s later.
      if (cameraShakeCallback != null) { cameraShakeCallback(1); }
      if (explosionCallback != null) { explosionCallback(1); }
      var spinAnim = obstacleList[1]._anim;
      TimerAlarm.LazyTimer(.3f, delegate () {
        spinAnim.Explode();
        if (recycleObstacleCallback != null) { recycleObstacleCallback(spinAnim.gameObject); }
      });
      obstacleList[1]._anim = null;
      AddNextNode();
      AddNextNode();
      if (isVulnerable || isBerserk) {
        Test_Paticle.instance.CreateNullStoneFail();
      }
      else if (isHasNullShield) {
        ConsumeNullShield();
        Test_Paticle.instance.CreateNullStoneFail();
      }
      else {
        
        TimerAlarm.LazyTimer(COMMAND_JUMP_COOLDOWN, delegate () {
          Handheld.Vibrate();
        });
        scoreManager.SubtractScore((int)GameMode.MODE.NORMAL, -levelData.GetScoreHitBomb(themeIndex));
        BreakCombo();
        if (energyGauge.DrainByRatio(ENERGY_DRAIN_PER_OBSTACLE)) {
          DoAnimation(AnimAction.JUMP_DIE);
          gameState = GameState.End;
          if (playSFXCallback != null) { playSFXCallback((int)RadioController.SFX.LARGE_EXPLOSION); }
          return;
        }
      }
      DoAnimation(AnimAction.JUMP);
      if (playSFXCallback != null) { playSFXCallback((int)RadioController.SFX.SMALL_EXPLOSION); }
      return;
    } else if (obstacleList[1]._type == (int)ObstacleType.MiniBoss) {
      // The front node's visual is recycled and one step is taken, so the boss becomes
      // obstacleList[0] before the cutscene starts.
      var spinAnim = obstacleList[0]._anim;
      if (recycleObstacleCallback != null) { recycleObstacleCallback(spinAnim.gameObject); }
      obstacleList[0]._anim = null;
      AddNextNode();
      DoAnimation(AnimAction.JUMP);
      gameState = GameState.CutScene;
      return;
    } else {
      // Landing on anything else just moves two steps.
      AddNextNode();
      AddNextNode();
      DoAnimation(AnimAction.JUMP);
      if (playSFXCallback != null) { playSFXCallback((int)RadioController.SFX.JUMP); }
    }
    // Reached only by landings that do not return early: monster, pickup, heart and plain ground.
    energyGauge.FillByRatio(ENERGY_GAIN_PER_OBSTACLE);
  }
  
  /// <summary>
  /// Wraps after the last theme, so 7 goes back to 0.
  /// </summary>
  private void IncreaseThemeIndex() {
    themeIndex++;
    if (themeIndex >= MAX_THEME) { themeIndex = 0; }
  }
  public void ActiveFeverMode() {
    Debug.Log("ActiveFeverMode");
  }
  public void AddCoins(int amount) {
    VirtualCurrency.instance.IncreaseCurrency((int)VCType.SOFTCASH, amount);
  }
  /// <summary>
  /// Rotates the whole queue once: each pass recycles and drops the front and appends a fresh node
  /// of _type, so after count passes every node is new and they sit at playerVPos + 1 onward.
  /// </summary>
  private void ChangeAllObstacle(ObstacleType _type) {
    for (int count = obstacleList.Count, i = 0; i < count; i++) {
      RecycleNode(obstacleList[0]);
      if (recycleObstacleCallback != null) {
        recycleObstacleCallback(obstacleList[0]._anim.gameObject);
      }
      obstacleList.RemoveAt(0);
      obstacleList.Add(FetchNode((int)_type, 0, playerVPos + i + 1));
    }
    if (changeObstacleCallback != null) { changeObstacleCallback((int)_type); }
  }
  /// <summary>
  /// Empties the queue, returning each node to the pool and its visual to the view.
  /// </summary>
  private void RemoveAllObstacle() {
    while (obstacleList.Count > 0) {
      RecycleNode(obstacleList[0]);
      if (recycleObstacleCallback != null) {
        recycleObstacleCallback(obstacleList[0]._anim.gameObject);
      }
      obstacleList.RemoveAt(0);
    }
    obstacleList.Clear();
  }

  /// <summary>
  /// Appends; it relies on the queue having been emptied, as RemoveAllObstacle does after a boss
  /// win.
  /// </summary>
  private void RefreshAllObstacle() {
    for (var i = 0; i < MAX_NODE_LINE; i++) {
      obstacleList.Add(FetchNode((int)ObstacleType.Monster, 0, playerVPos + i + 1));
    }
  }
  /// <summary>
  /// Keeps only MiniBoss nodes; i steps back after each removal so the node that shifted into the
  /// slot is checked too.
  /// </summary>
  private void RemoveAllObstacleExceptBoss() {

    for (var i = 0; i < obstacleList.Count; i++) {
      if (obstacleList[i]._type != (int)ObstacleType.MiniBoss) {
        
        RecycleNode(obstacleList[i]);
        if (recycleObstacleCallback != null && obstacleList[i]._anim!=null) { 
          recycleObstacleCallback(obstacleList[i]._anim.gameObject); }
        obstacleList.RemoveAt(i);
        i--;
      }
    }
  }
  /// <summary>
  /// Updates the best combo, tells the view, and may raise the stack level.
  /// </summary>
  private void IncreaseCombo(int amount = 1) {
    combo += amount;
    if (combo > maxCombo) { maxCombo = combo; }
    if (displayComboCallback != null) { displayComboCallback(combo); }
    CalculateScoreStackLevel();
  }
  /// <summary>
  /// Any penalty resets both the combo and the multiplier back to ×1.
  /// </summary>
  private void BreakCombo() {
    combo = 0;
    if (displayComboCallback != null) { displayComboCallback(combo); }
    if (displayScoreStackCallback != null) { displayScoreStackCallback(0); }
    scoreStackLevel = 0;
  }
  /// <summary>
  /// Rises one level at most per hit, since it runs on every increment; with thresholds 10 and 30,
  /// combo 11 gives level 1 (×2) and combo 31 gives level 2 (×3).
  /// </summary>
  private void CalculateScoreStackLevel() {
    if (combo > SCORE_STACK_AMOUNT) {
      scoreStackLevel++;
      if (gameState == GameState.Playing && displayScoreStackCallback != null) {
        displayScoreStackCallback((scoreStackLevel) + 1);
      }
    }
  }

  /// <summary>
  /// The first hammer spawns MAX_NODE_LINE past the current position plus one spawn interval.
  /// </summary>
  private void ResetTriggerSpawnHammer() {
    triggerSpawnHammer = playerVPos + MAX_NODE_LINE;
    IncreaseTriggerHammer();
  }
  private void IncreaseTriggerHammer() {
    // Random.Range on ints excludes its upper bound, so the offset lies in -offset..offset-1; from
    // vpos 0 with distance 50 and offset 5 the trigger lands on 55 to 64.
    triggerSpawnHammer += SPAWN_HAMMER_DISTANCE + UnityEngine.Random.Range(-SPAWN_HAMMER_OFFSET_DISTANCE, SPAWN_HAMMER_OFFSET_DISTANCE);
  }
  private void ResetTriggerSpawnBerserk() {
    triggerSpawnBerserk = playerVPos + MAX_NODE_LINE;
    IncreaseTriggerBerserk();
  }
  private void IncreaseTriggerBerserk() {
    triggerSpawnBerserk += SPAWN_BERSERK_DISTANCE + UnityEngine.Random.Range(-SPAWN_BERSERK_OFFSET_DISTANCE, SPAWN_BERSERK_OFFSET_DISTANCE);
  }
  private void ResetTriggerSpawnHeart() {
    triggerSpawnHeart = playerVPos + MAX_NODE_LINE;
    IncreaseTriggerSpawnHeart();
  }
  private void IncreaseTriggerSpawnHeart() {
    triggerSpawnHeart += SPAWN_HEART_DISTANCE + 
      UnityEngine.Random.Range(-SPAWN_HEART_OFFSET_DISTANCE, SPAWN_HEART_OFFSET_DISTANCE);
  }
  /// <summary>
  /// Scaled by frame time, so the drain is per second.
  /// </summary>
  private void DrainEnegyGaugeByTime() {
    energyGauge.DrainByValue(energyGauge.drainRate * Time.deltaTime);
  }


  /// <summary>
  /// New nodes go one past the last queued position; with an empty queue, one past the player.
  /// </summary>
  private int GetLastObstacleVPos() {
    //no obstacle spawned yet
    if (obstacleList.Count == 0) { return playerVPos; }
    return obstacleList[obstacleList.Count - 1]._vpos;
  }

  /// <summary>
  /// Drops the front node and appends exactly one new node. Choices are tried in order: filler
  /// while a boss is queued, a Monster after any hazard or shield, the mini boss, heart, fever,
  /// hammer, then a random roll; only one can win per step, so others wait for the next.
  /// </summary>
  private void AddNextObstacle() {
    if (obstacleList.Count == 0) { Debug.LogError("No prev obstacle"); return; }
    RecycleNode(obstacleList[0]);
    // A gate that was the last node put into trashList plays its second animation as the next node
    // is passed.
    if (trashList.Count>0 && trashList[trashList.Count-1]._type == (int)ObstacleType.Gate) {
      trashList[trashList.Count - 1]._anim.PerformCustomAnim(1);
    }
    // Nodes whose visual was already handed off have _anim null and are not kept.
    if (obstacleList[0]._anim != null) {
      trashList.Add(obstacleList[0]);
    }
    obstacleList.RemoveAt(0);
    if (miniBossSpawned) {
      obstacleList.Add(FetchNode((int)ObstacleType.None, 0, GetLastObstacleVPos() + 1));
    }
    else if (obstacleList[obstacleList.Count - 1]._type == (int)ObstacleType.Gate
      || obstacleList[obstacleList.Count - 1]._type == (int)ObstacleType.Bomb
      || obstacleList[obstacleList.Count - 1]._type == (int)ObstacleType.Mons_Shield
      || obstacleList[obstacleList.Count - 1]._type == (int)ObstacleType.Mons_Shield_A
      || obstacleList[obstacleList.Count - 1]._type == (int)ObstacleType.Mons_Shield_WOOD) {
      // A hazard or shield is always followed by a Monster, so two never come in a row from this
      // rule.
      obstacleList.Add(FetchNode((int)ObstacleType.Monster, 0, GetLastObstacleVPos() + 1));
    }
    else if (playerVPos > triggerMiniBoss && themeIndex < (MAX_THEME - 1)) {
      // Skipped on the last theme, where themeIndex is MAX_THEME - 1.
      triggerMiniBoss += TRIGGER_MINIBOSS_DISTANCE;
      obstacleList.Add(FetchNode((int)ObstacleType.MiniBoss, MAX_NODE_LINE*2, GetLastObstacleVPos() + 1));
      miniBossSpawned = true;
    }
    else if (playerVPos > triggerSpawnHeart) {
      // Ground and floating hearts each have a 1 in 2 chance.
      obstacleList.Add(FetchNode(UnityEngine.Random.Range(0, 2) == 0 ? (int)ObstacleType.ENTITY_HEART : 
        (int)ObstacleType.ENTITY_HEART_FLOAT, 0, GetLastObstacleVPos() + 1));
      IncreaseTriggerSpawnHeart();
    }else if (playerVPos > triggerSpawnBerserk) {
      obstacleList.Add(FetchNode((int)ObstacleType.ENTITY_FEVER, 0, GetLastObstacleVPos() + 1));
      IncreaseTriggerBerserk();
    }else if (playerVPos > triggerSpawnHammer) {
      obstacleList.Add(FetchNode((int)ObstacleType.ENTITY_HAMMER, 0, GetLastObstacleVPos() + 1));
      IncreaseTriggerHammer();
    }
    else {
      // A roll of 0 from PossibilityManager gives Monster (1).
      var type = PossibilityManager.Instance.GetRandomIndex()+1;
      // After a floating heart, hazards and shields turn into a Monster.
      if (obstacleList[obstacleList.Count - 1]._type == (int)ObstacleType.ENTITY_HEART_FLOAT) {
        if (type == (int)ObstacleType.Bomb 
          || type == (int)ObstacleType.Mons_Shield|| type == (int)ObstacleType.Mons_Shield_A 
          || type == (int)ObstacleType.Mons_Shield_WOOD) type = (int)ObstacleType.Monster;
      }
      // COIN_PROPABILITY is a percentage: at 15, 15 of the 100 possible values turn the Monster
      // into a coin.
      if (type == (int)ObstacleType.Monster) {
        if (UnityEngine.Random.Range(0, 100) < COIN_PROPABILITY) {
          type = (int)ObstacleType.ENTITY_COIN;
        }
      }
      // Sets the number of wall hits each shield type starts with.
      var param = 0;
      if (type == (int)ObstacleType.Mons_Shield) {
        param = 7;
      }
      else if (type == (int)ObstacleType.Mons_Shield_A) { param = 0; }
      else if (type == (int)ObstacleType.Mons_Shield_WOOD) { param = 3; }
      else if (type == (int)ObstacleType.MiniBoss) {
        param = MAX_NODE_LINE;
      }
      obstacleList.Add(FetchNode(type, param, GetLastObstacleVPos() + 1));
    }
    if (addObstacleCallback != null) { addObstacleCallback(obstacleList[obstacleList.Count - 1]._type); }
  }

  /// <summary>
  /// Recycles trash visuals more than COLLECT_LEFTOVER_DISTANCE behind; i steps back after each
  /// removal so no entry is skipped.
  /// </summary>
  private void CollectLeftOverObstacle() {
    for (var i = 0; i < trashList.Count; i++) {
      if (playerVPos - trashList[i]._vpos > COLLECT_LEFTOVER_DISTANCE) {

        if (trashList[i]._anim!=null && recycleObstacleCallback != null) {
          recycleObstacleCallback(trashList[i]._anim.gameObject);
        }
        trashList.RemoveAt(i);
        i--;
      }
    }
  }
  /// <summary>
  /// Clears every passed visual at once, used when the boss cutscene starts.
  /// </summary>
  private void ClearAllTrashList() {
    while (trashList.Count > 0) {
      if (trashList[0]._anim != null && recycleObstacleCallback != null) {
        recycleObstacleCallback(trashList[0]._anim.gameObject);
      }
      trashList.RemoveAt(0);
    }
  }
  /// <summary>
  /// One step forward. playerVPos rises first so the spawn triggers and the trash distance check
  /// both see the new position.
  /// </summary>
  private void AddNextNode() {
    playerVPos++;
    AddNextObstacle();
    CollectLeftOverObstacle();
  }
  //==================================================
  // ANIM
  //==================================================
  private void DoAnimation(AnimAction _action) {
    if (animCallback != null) { animCallback((int)_action); }
  }
  /// <summary>
  /// Spends one ITEM_02 and marks it used, so isHasNullShield stays false until Reset.
  /// </summary>
  private void ConsumeNullShield() {
    TimerAlarm.LazyTimer(1f, delegate () {
      AnnouncerPanelController.instance.Display("Shield Break!", false, null);
    });
    VirtualCurrency.instance.DecreaseCurrency((int)VCType.ITEM_02, 1);
    isShieldUsed = true;
  }
  //==================================================
  // NODE MANAGEMENT
  //==================================================
  private void InitNodeList() {

    activeNodeList = new List<Node>();
    inActiveNodeList = new List<Node>();
    for (var i = 0; i < PRESPAWN_NODE_AMOUNT; i++) {
      inActiveNodeList.Add(new Node());
    }
  }

  /// <summary>
  /// Ends because RecycleNode removes each node from activeNodeList.
  /// </summary>
  private void RecycleAllNode() {
    while (activeNodeList.Count > 0) { RecycleNode(activeNodeList[0]); }
  }

  private Node CreateNode(int _type, int _param, SpinAnimation _anim) {
    return new Node(_type, _param, _anim);
  }
  /// <summary>
  /// Gets the visual from spawnObstacleCallback first, null if none is hooked, then fills a pooled
  /// Node, or builds a new one when the pool is empty, with type, param, position and shadow
  /// reference.
  /// </summary>
  private Node FetchNode(int _type, int _param, int vpos) {
    Node node = null;
    SpinAnimation anim = null;
    if (spawnObstacleCallback != null) {
      anim = spawnObstacleCallback((ObstacleType)_type, vpos);
    }
    if (inActiveNodeList.Count == 0) { node = CreateNode(_type, _param, anim); }
    else {
      node = inActiveNodeList[0];
      inActiveNodeList.RemoveAt(0);
      activeNodeList.Add(node);
      node._type = _type;
      node._param = _param;
      node._anim = anim;
    }
    node._vpos = vpos;
    node.shadowNode = KnightGameplayView._shadowNode;
    return node;
  }

  /// <summary>
  /// Returns the node to the pool and its shadow to the shadow generator; _anim is left set, so
  /// callers can still read the visual after recycling, as ChangeAllObstacle does.
  /// </summary>
  private void RecycleNode(Node node) {
    inActiveNodeList.Add(node);
    activeNodeList.Remove(node);
    if (node.shadowNode  != null) { CW_SmartShadowGenerator.instance.RecycleNode(node.shadowNode); }
  }
}
