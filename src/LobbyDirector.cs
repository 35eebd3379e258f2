/*
 * Runs the lobby: the coin label, a three-item shop, the play and login buttons, and a leaderboard
 * of the player and friends. Initialize wires every button and leaves the lobby hidden with the
 * leaderboard button disabled. Show refreshes coins and shop, slides the right panel in and
 * restarts the friend score fetch. After login, the leaderboard fills with the player in row 0 and
 * friends below, friend scores are fetched one at a time, and the rows are sorted once all have
 * arrived.
 */
using UnityEngine;

public class LobbyDirector : ChildDirector {
	/// <summary>
	/// Coin prices; shop slots 0, 1 and 2 map to ITEM_00, ITEM_01 and ITEM_02 in UpdateShopUI and
	/// in the buy handlers.
	/// </summary>
	private const int REVIVE_PRICE = 2000;
	private const int POWER_START_PRICE = 200;
	private const int SHIELD_PRICE = 100;

	public GameObject uiGroup;

	public LobbyRightPanelController rightPanelController;
	public LobbyLeftPanelController leftPanelController;
	public KnightGameplayView gameplayView;

	public LeaderboardPanel leaderboardPanel;
	public BoxCollider leaderboardBtnCollider;
	public UIWidget leaderboardBtnWidget;

	public UILabel coinsLabel;
	public ShopPanel shopPanel;

	public InfoPanel infoPanel;
	public InfoPanelWithImage infoImagePanel;

	public LevelDataPlayerIO levelDataPlayerIO;

	public void SetCoinLabel (int amount) {
		this.coinsLabel.text = amount.ToString("n0");
	}

	public void UpdateScoreLabel () {
		SetCoinLabel(VirtualCurrency.instance.GetCurrency((int)VCType.SOFTCASH));
	}

	public void UpdateShopUI () {
		shopPanel.SetPrice(0, REVIVE_PRICE);
		shopPanel.SetPrice(1, POWER_START_PRICE);
		shopPanel.SetPrice(2, SHIELD_PRICE);

		shopPanel.SetAmount(0, VirtualCurrency.instance.GetCurrency((int)VCType.ITEM_00));
		shopPanel.SetAmount(1, VirtualCurrency.instance.GetCurrency((int)VCType.ITEM_01));
		shopPanel.SetAmount(2, VirtualCurrency.instance.GetCurrency((int)VCType.ITEM_02));
	}

	public void GotoGameplayScene () {
		RadioController.instance.PlaySFX((int)RadioController.SFX.MENU_OK);
		// The song change and the switch to the gameplay chapter happen inside the fade callback,
		// not right away.
		FadingPanel.instance.Display(delegate() {
			RadioController.instance.CrossFadeSong((int)RadioController.Song.Gameplay);
			MasterDirector.Instance.chapter = MasterDirector.Chapter.GAMEPLAY;
		});
	}

	public void EnableLeaderboardBtn () {
		leaderboardBtnCollider.enabled = true;
		leaderboardBtnWidget.color = Color.white;

		UpdateLeaderboard();
	}

	private void UpdateLeaderboard() {
		leaderboardPanel.DeactivateAllCells();

		// Row 0 is the local player with the stored best score. Friend i goes to row i + 1 with
		// score -1 (shown as "-"), and friends past the last row are left out.
		leaderboardPanel.cells[0].SetObjActive(true);
		leaderboardPanel.cells[0].SetCell(JalnovexFacebookAPI.Instance.userProfileName, ScoreManager.instance.GetBestScore((int)GameMode.MODE.NORMAL), JalnovexFacebookAPI.Instance.userProfilePicture);

		for(int i = 0; i < JalnovexFacebookAPI.Instance.friendDataList.Count; i ++) {
			int targetIndex = i + 1;
			if(targetIndex >= leaderboardPanel.cells.Length) { break; }

			leaderboardPanel.cells[targetIndex].SetObjActive(true);
			leaderboardPanel.cells[targetIndex].SetCell(JalnovexFacebookAPI.Instance.friendDataList[i].profileName, -1, JalnovexFacebookAPI.Instance.friendDataList[i].profilePicture);

		}
	}

	// fetch friend score

	bool isFinishFetchFriendScore = false;
	/// <summary>
	/// Clears every friend's fetched score so that AutoFetchFriendScore requests each one again.
	/// Each entry is read, changed and written back into the list.
	/// </summary>
	public void ResetFriendScore () {
		this.isFinishFetchFriendScore = false;

		for(int i = 0; i < JalnovexFacebookAPI.Instance.friendDataList.Count; i ++) {
			var fd = JalnovexFacebookAPI.Instance.friendDataList[i];
			fd.dataArray = null;
			JalnovexFacebookAPI.Instance.friendDataList[i] = fd;
		}
	}

	/// <summary>
	/// Fetches one score at a time: it finds the first friend whose dataArray is null, sends that
	/// request and returns. The success callback stores the score, updates row index + 1 and calls
	/// this method again. Once no friend lacks data, it marks the fetch finished and sorts the
	/// board.
	/// </summary>
	public void AutoFetchFriendScore () {
		for(int i = 0; i < JalnovexFacebookAPI.Instance.friendDataList.Count; i ++) {
			if(JalnovexFacebookAPI.Instance.friendDataList[i].dataArray == null) {
				int cacheId = i;
				LevelDataPlayerIO.instance.TestReceiveHighScore(JalnovexFacebookAPI.Instance.friendDataList[i].profileId, delegate() {
					// success
					var fd = JalnovexFacebookAPI.Instance.friendDataList[ cacheId ];
					fd.dataArray = new int[] { LevelDataPlayerIO.instance.GetBestScore() };
					JalnovexFacebookAPI.Instance.friendDataList[ cacheId ] = fd;

					// A friend past the last row still gets a stored score but no row update.
					if(cacheId + 1 < leaderboardPanel.cells.Length) {
						leaderboardPanel.cells[cacheId + 1].SetScore(LevelDataPlayerIO.instance.GetBestScore());
					}

					AutoFetchFriendScore();
				});

				return;
			}
		}

		// finish all
		this.isFinishFetchFriendScore = true;
		SortLeaderboard();
	}

	/// <summary>
	/// Puts the player at index 0, followed by each friend, bubble-sorts by dataArray[0] from
	/// highest to lowest, and redraws the rows from the top. Example: 50, 80, 20 becomes 80, 50, 20
	/// after one swap, and the second pass finds no swap and stops.
	/// </summary>
	private void SortLeaderboard() {
		var arr = new JalnovexFacebookAPI.FriendData[ 1 + JalnovexFacebookAPI.Instance.friendDataList.Count];

		arr[0] = new JalnovexFacebookAPI.FriendData();
		arr[0].profileName = JalnovexFacebookAPI.Instance.userProfileName;
		arr[0].profilePicture = JalnovexFacebookAPI.Instance.userProfilePicture;
		arr[0].dataArray = new int[] { ScoreManager.instance.GetBestScore((int)GameMode.MODE.NORMAL) };

		for(int i = 0; i < JalnovexFacebookAPI.Instance.friendDataList.Count; i ++) {
			arr[i + 1] = JalnovexFacebookAPI.Instance.friendDataList[i];
		}

		int timeout = 0;
		bool isSorted = true;
		do {
			timeout ++;
			if(timeout > 1000) { break; }

			isSorted = true;
			for(int i = 0; i < arr.Length - 1; i ++) {
				// Swapping only on a strictly lower score keeps ties in their current order, so
				// the player stays above a friend with an equal score.
				if(arr[i].dataArray[0] < arr[i + 1].dataArray[0]) {
					var temp = arr[i];
					arr[i] = arr[i + 1];
					arr[i + 1] = temp;

					isSorted = false;
				}
			}
		} while(!isSorted);

		leaderboardPanel.DeactivateAllCells();
		for(int i = 0; i < arr.Length; i ++) {
			if(i >= leaderboardPanel.cells.Length) { break; }

			leaderboardPanel.cells[i].SetObjActive(true);
			leaderboardPanel.cells[i].SetCell(arr[i].profileName, arr[i].dataArray[0], arr[i].profilePicture);
		}
	}
	// fetch friend score (end)

	public void DisableLeaderboardBtn () {
		// With the collider off the button takes no clicks, and grey marks it unavailable until
		// login calls EnableLeaderboardBtn.
		leaderboardBtnCollider.enabled = false;
		leaderboardBtnWidget.color = Color.gray;
	}

	public override void Show() {
		base.Show();

		UpdateScoreLabel();
		UpdateShopUI();
		uiGroup.SetActive(true);
		rightPanelController.TranIn();
		leftPanelController.isExpand = false;

		ResetFriendScore();
		AutoFetchFriendScore();
	}

	public override void Hide() {
		base.Hide();
		uiGroup.SetActive(false);
	}

	public override void Initialize() {
		Hide();

		rightPanelController.btnPlay.mouseDownDelegate = delegate() {
			// Play only works after a passed version check; otherwise a message shows for 3
			// seconds.
			if(levelDataPlayerIO.IsVersionMatch) {
				GotoGameplayScene();
				rightPanelController.TranOut();
			} else {
				NetworkPanel.instance.Show("Can't verify version.\nPlease check the internet connection\nor contact game's admin");
				TimerAlarm.LazyTimer(3.0f, delegate() {
					NetworkPanel.instance.Hide();
				});
			}
		};

		rightPanelController.btnFbLogin.mouseDownDelegate = delegate() {
			NetworkPanel.instance.Show("Retrieving Data . . .");

			// The callback is set before LoginFacebook so it is ready when login finishes, and it
			// clears itself at the end so a later completion does not run it again.
			FacebookModule.Instance.finishLoginAndRetrieveDataCallback = delegate() {
				if(LevelDataPlayerIO.instance.GetIsConnected()) {
					// The server's best score goes to ScoreManager, and row 0 then shows the
					// stored best. Only after that do the friend score chain and the message close
					// run.
					LevelDataPlayerIO.instance.TestReceiveHighScore(JalnovexFacebookAPI.Instance.userProfileID, delegate() {
						ScoreManager.instance.SetBestScore((int)GameMode.MODE.NORMAL, LevelDataPlayerIO.instance.GetBestScore());
						leaderboardPanel.cells[0].SetScore(ScoreManager.instance.GetBestScore((int)GameMode.MODE.NORMAL));

						AutoFetchFriendScore();
						NetworkPanel.instance.Hide();
					});
				} else {
					NetworkPanel.instance.Show("Can't connect to playerIO");
					TimerAlarm.LazyTimer(2.0f, delegate() {
						NetworkPanel.instance.Hide();
					});
					Debug.LogError("Can't connect to playerIO");
				}

				rightPanelController.ShowProfileObj(JalnovexFacebookAPI.Instance.userProfileName, JalnovexFacebookAPI.Instance.userProfilePicture);
				// This runs right away, so the rows appear before the server score arrives, and
				// row 0 is updated again by the callback above.
				EnableLeaderboardBtn();
				FacebookModule.Instance.finishLoginAndRetrieveDataCallback = null;
			};

			FacebookModule.Instance.LoginFacebook();
		};

		// On confirm, the price is taken only if the balance covers it; one item is then added and
		// the labels are refreshed. Otherwise the image panel closes at once and the plain info
		// panel reports the shortfall. Example: 1,500 coins cannot buy the 2,000 revive.
		shopPanel.reviveButton.mouseDownDelegate = delegate() {
			infoImagePanel.SetImage(2);
			infoImagePanel.ShowType2("Information", "Buy Revive for \n" + REVIVE_PRICE.ToString("n0") + " coins?", delegate() {
				if(VirtualCurrency.instance.GetCurrency((int)VCType.SOFTCASH) >= REVIVE_PRICE) {
					VirtualCurrency.instance.DecreaseCurrency((int)VCType.SOFTCASH, REVIVE_PRICE);
					VirtualCurrency.instance.IncreaseCurrency((int)VCType.ITEM_00, 1);

					UpdateScoreLabel();
					UpdateShopUI();

					infoImagePanel.SetImage(2);
					infoImagePanel.ShowType1("Information", "Receive a Revive.", delegate() {
						infoImagePanel.Hide();
					});

				} else {
					infoImagePanel.HideImmediate();
					infoPanel.ShowType1("Information", "Not enough coins.", delegate() {
						infoPanel.Hide();
					});
				}
			}, delegate() {
				infoImagePanel.Hide();
			});

		};

		// Same flow with POWER_START_PRICE, ITEM_01 and image 1.
		shopPanel.powerStartButton.mouseDownDelegate = delegate() {
			infoImagePanel.SetImage(1);
			infoImagePanel.ShowType2("Information", "Buy Power Start for \n" + POWER_START_PRICE.ToString("n0") + " coins?", delegate() {
				if(VirtualCurrency.instance.GetCurrency((int)VCType.SOFTCASH) >= POWER_START_PRICE) {
					VirtualCurrency.instance.DecreaseCurrency((int)VCType.SOFTCASH, POWER_START_PRICE);
					VirtualCurrency.instance.IncreaseCurrency((int)VCType.ITEM_01, 1);

					UpdateScoreLabel();
					UpdateShopUI();

					infoImagePanel.SetImage(1);
					infoImagePanel.ShowType1("Information", "Receive a Power Start.", delegate() {
						infoImagePanel.Hide();
					});

				} else {
					infoImagePanel.HideImmediate();
					infoPanel.ShowType1("Information", "Not enough coins.", delegate() {
						infoPanel.Hide();
					});
				}
			}, delegate() {
				infoImagePanel.Hide();
			});

		};

		// Same flow with SHIELD_PRICE, ITEM_02 and image 3.
		shopPanel.shieldButton.mouseDownDelegate = delegate() {
			infoImagePanel.SetImage(3);
			infoImagePanel.ShowType2("Information", "Buy Shield for \n" + SHIELD_PRICE.ToString("n0") + " coins?", delegate() {
				if(VirtualCurrency.instance.GetCurrency((int)VCType.SOFTCASH) >= SHIELD_PRICE) {
					VirtualCurrency.instance.DecreaseCurrency((int)VCType.SOFTCASH, SHIELD_PRICE);
					VirtualCurrency.instance.IncreaseCurrency((int)VCType.ITEM_02, 1);

					UpdateScoreLabel();
					UpdateShopUI();

					infoImagePanel.SetImage(3);
					infoImagePanel.ShowType1("Information", "Receive a Shield.", delegate() {
						infoImagePanel.Hide();
					});
				} else {
					infoImagePanel.HideImmediate();
					infoPanel.ShowType1("Information", "Not enough coins.", delegate() {
						infoPanel.Hide();
					});
				}
			}, delegate() {
				infoImagePanel.Hide();
			});

		};

		DisableLeaderboardBtn();
		SetCoinLabel(0);
	}

	/// <summary>
	/// When init finishes and FB.IsLoggedIn is true, the login handler runs by itself after 1
	/// second if the right panel has already moved in, or after 3 seconds if not. The handler is
	/// checked for null both before and after the wait.
	/// </summary>
	public override void Setup() {
		FacebookModule.Instance.finishFBInitCallback += delegate() {
			if(FB.IsLoggedIn && rightPanelController.btnFbLogin.mouseDownDelegate != null) {
				TimerAlarm.LazyTimer( rightPanelController.GetIsAlreadyTranIn() ? 1.0f : 3.0f, delegate() {
					if(rightPanelController.btnFbLogin.mouseDownDelegate != null) {
						rightPanelController.btnFbLogin.mouseDownDelegate();
					}
				});
			}
		};
	}

	public override void Reset() {
	}
} // class
