/*
 * Drives the end-of-round screen. Show fills the score, best score, combo and time labels, grants
 * coins, plays the mid-panel intro, picks an avatar sprite by how the score compares with the
 * best, and shows a new-record badge when the gameplay callback reported one. Replay and home fade
 * to black and switch the MasterDirector chapter at full black. The share button shares at once
 * when logged in. Otherwise it logs in first, refreshes the best score and lobby profile, and then
 * shares.
 */
using UnityEngine;

public class ResultDirector : ChildDirector {
	public Jalratra_NGUIButton[] buttons;
	public UILabel[] labels;
	public GameObject uiGroup;
	public ResultMidPanelController midPanelController;
	public LobbyDirector lobbyDirector;
	/// <summary>
	/// The buttons array must be ordered replay, home, share.
	/// </summary>
	public Jalratra_NGUIButton replayButton{
		get{return buttons[0];}
	}
	public Jalratra_NGUIButton homeButton{
		get{return buttons[1];}
	}
	public Jalratra_NGUIButton shareButton{
		get{return buttons[2];}
	}

	//private var

	int cacheNewRecordScore = -1;

	public void SetScore(int _value){
		labels [0].text = "" + _value;
	}

	public void SetBestScore(int _value){
		labels [1].text = "" + _value;
	}

	public void SetMaxComboLabel(){
		midPanelController.comboLabel.text = KnightGameplay00.Instance.GetMaxCombo ().ToString ();
	}

	/// <summary>
	/// This splits whole seconds into minutes and seconds, each padded to two digits. For example,
	/// 125.4 s rounds to 125 and shows as "Time 02:05".
	/// </summary>
	public void SetTimeUseLabel(){
		int timeSeconds = Mathf.RoundToInt (KnightGameplay00.Instance.GetTimeConsume ());
		int min = timeSeconds / 60;
		int sec = timeSeconds % 60;
		midPanelController.timeUseLabel.text = string.Format ("Time {0}:{1}", min.ToString ("d2"), sec.ToString ("d2"));
	}

	/// <summary>
	/// The coins are 10% of the score, rounded and floored at 0. A score of 347 gives 34.7, which
	/// rounds to 35. This runs on every Show, so each display grants coins again.
	/// </summary>
	public void ReceiveCoinsEvent(){
		int coins = Mathf.RoundToInt (ScoreManager.instance.GetScore ((int)GameMode.MODE.NORMAL) * 0.1f);
		coins = coins < 0 ? 0 : coins;
		VirtualCurrency.instance.IncreaseCurrency ((int)VCType.SOFTCASH, coins);
		midPanelController.coinsLabel.text = coins.ToString ();
	}

	public void Replay(){
		midPanelController.TranOut ();
		RadioController.instance.PlaySFX ((int)RadioController.SFX.MENU_OK);
		RadioController.instance.CrossFadeSong ((int)RadioController.Song.Gameplay);
		// The chapter switch happens inside the fade callback, so it only takes place once the
		// screen is fully black.
		FadingPanel.instance.Display(()=>{
			MasterDirector.Instance.chapter = MasterDirector.Chapter.GAMEPLAY;
		});
	}

	public void BackToHome(){
		midPanelController.TranOut ();
		RadioController.instance.PlaySFX ((int)RadioController.SFX.MENU_OK);
		RadioController.instance.CrossFadeSong ((int)RadioController.Song.Lobby);
		FadingPanel.instance.Display(()=>{
			MasterDirector.Instance.chapter = MasterDirector.Chapter.LOBBY;
		});
	}

	//################
	//	Override Methods
	//################
	//Invoke when show
	public override void Show(){
		base.Show ();

		SetScore (ScoreManager.instance.GetScore ((int)GameMode.MODE.NORMAL));
		SetBestScore (ScoreManager.instance.GetBestScore ((int)GameMode.MODE.NORMAL));
		SetMaxComboLabel ();
		SetTimeUseLabel ();
		uiGroup.SetActive (true);
		midPanelController.TranIn ();

		ReceiveCoinsEvent ();

		// Only a positive reported score shows the badge. The cache is reset so the next round
		// does not show it again.
		if (cacheNewRecordScore > 0) {
			midPanelController.ShowNewRecord ();
			cacheNewRecordScore = -1;
		} else {
			midPanelController.HideNewRecord();
		}

		SetAvatarSprite ();

		// The success sound plays 2 s after showing, whether or not this screen is still up.
		TimerAlarm.LazyTimer (2f, () => {
			RadioController.instance.PlaySFX ((int)RadioController.SFX.SUCCESS);
		});
	}

	/// <summary>
	/// Thresholds are fractions of 75% of the best score. With best 1000 the base is 750, so 750 or
	/// more gives sprite 0, 675 gives 1, 600 gives 2, 525 gives 3, 450 gives 4, 376 to 449 gives 5,
	/// and 375 or less gives 6. With a best of 0, a score of 0 gives 6 and any positive score gives
	/// 0.
	/// </summary>
	void SetAvatarSprite(){
		int playerScore = ScoreManager.instance.GetScore ((int)GameMode.MODE.NORMAL);
		int bestScore = Mathf.RoundToInt(ScoreManager.instance.GetBestScore ((int)GameMode.MODE.NORMAL) * 0.75f);
		if(playerScore <= bestScore/2){
			midPanelController.SetSprite (6);
		}else if(playerScore >= bestScore){
			midPanelController.SetSprite (0);
		}else if(playerScore >= Mathf.RoundToInt(bestScore * 0.9f)){
			midPanelController.SetSprite (1);
		}else if(playerScore >= Mathf.RoundToInt(bestScore * 0.8f)){
			midPanelController.SetSprite (2);
		}else if(playerScore >= Mathf.RoundToInt(bestScore * 0.7f)){
			midPanelController.SetSprite (3);
		}else if(playerScore >= Mathf.RoundToInt(bestScore * 0.6f)){
			midPanelController.SetSprite (4);
		}else{
			midPanelController.SetSprite (5);
		}

	}
	//Invoke when hide
	public override void Hide(){
		base.Hide ();
		uiGroup.SetActive (false);
	}
	public override void Initialize(){
		Hide();
	}
	public override void Setup(){
		replayButton.mouseDownDelegate = Replay;
		homeButton.mouseDownDelegate = BackToHome;
		// The gameplay callback only stores the score. Show consumes it later.
		KnightGameplay00.Instance.newRecordCallback += (int score) => {
			cacheNewRecordScore = score;
		};

		shareButton.mouseDownDelegate = () => {
			RadioController.instance.PlaySFX ((int)RadioController.SFX.MENU_OK);
			if(FB.IsLoggedIn){
				ShareToFacebook ();
			}else{
				NetworkPanel.instance.Show("Retrieving Data . . .");
				// This is set before LoginFacebook runs so it is in place when login finishes. It
				// clears itself, then shares, so the share follows login exactly once.
				FacebookModule.Instance.finishLoginAndRetrieveDataCallback = () => {
					if (LevelDataPlayerIO.instance.GetIsConnected ()) {
						// The lobby's friend scores are refetched only after the server's best
						// score has been stored locally.
						LevelDataPlayerIO.instance.TestReceiveHighScore(JalnovexFacebookAPI.Instance.userProfileID, () => {
							ScoreManager.instance.SetBestScore((int)GameMode.MODE.NORMAL, LevelDataPlayerIO.instance.GetBestScore());
							NetworkPanel.instance.Hide();
							lobbyDirector.AutoFetchFriendScore();
						});
					} else {
						NetworkPanel.instance.Show("Can't connect to playerIO");
						TimerAlarm.LazyTimer(2, ()=>{
							NetworkPanel.instance.Hide();
						});
						Debug.LogError("Can't connect to playerIO");
					}
					
					lobbyDirector.rightPanelController.ShowProfileObj (JalnovexFacebookAPI.Instance.userProfileName, JalnovexFacebookAPI.Instance.userProfilePicture);
					lobbyDirector.EnableLeaderboardBtn ();
					FacebookModule.Instance.finishLoginAndRetrieveDataCallback = null;
					ShareToFacebook ();
				};
				FacebookModule.Instance.LoginFacebook ();
			}
		};
	}

	/// <summary>
	/// The status message is hidden after 1 s even if the share has not finished.
	/// finishShareCallback also hides it and plays the success sound.
	/// </summary>
	public void ShareToFacebook(){
		NetworkPanel.instance.Show ("Sharing to Facebook . . .");
		TimerAlarm.LazyTimer (1, () => {
			NetworkPanel.instance.Hide();
		});
		FacebookModule.Instance.ShareWithFriends ();
		FacebookModule.Instance.finishShareCallback = () => {
			NetworkPanel.instance.Hide();
			RadioController.instance.PlaySFX ((int)RadioController.SFX.SUCCESS);
		};
	}
	public override void Reset(){
		cacheNewRecordScore = -1;
	}
}
