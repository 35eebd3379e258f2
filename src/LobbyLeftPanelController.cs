/*
 * Animates a lobby side panel whose items fan out into a vertical column and fold back, and which
 * slides between two locator positions. Both motions are coroutines started by name, and the
 * isExpand and isShow setters restart them; hiding the panel also folds it. Start wires the
 * buttons by index to sound and music toggles, the expand toggle and three other panels.
 */
using System.Collections;
using UnityEngine;

public class LobbyLeftPanelController : MonoBehaviour
{
	private const float WIDTH = 120;
	private const float DAMPING = 10f;
	private const float ROTATE_SPEED = 150f;

	public Sprite[] sprites;
	public Transform[] trans;
	public Jalratra_NGUIButton[] buttons;
	public Transform groupTran;
	public Transform[] locators;
	public UI2DSprite[] spriteWidgets;

	public LeaderboardPanel leaderboardPanel;
	public ControlModePanel controlModePanel;
	public ShopPanel shopPanel;

	private Vector3[] pos;
	private bool mIsExpand;
	private bool mIsShow;

	#region Getter & Setter
	private Jalratra_NGUIButton btnSetting { get { return buttons[0]; } }
	private Jalratra_NGUIButton btnSFX { get { return buttons[1]; } }
	private Jalratra_NGUIButton btnBGM { get { return buttons[2]; } }
	private Jalratra_NGUIButton btnLeaderboard { get { return buttons[3]; } }
	private Jalratra_NGUIButton btnControlMode { get { return buttons[4]; } }
	private Jalratra_NGUIButton btnShop { get { return buttons[5]; } }

	public bool isExpand {
		get {
			return mIsExpand;
		}
		set {
			// Setting the same value does nothing; a change restarts CoExpand by name, which is
			// what lets StopCoroutine find the running one.
			if(mIsExpand == value) return;

			mIsExpand = value;
			StopCoroutine("CoExpand");
			StartCoroutine("CoExpand");
		}
	}

	/// <summary>
	/// For one second, lerps each item toward its column slot or the origin at DAMPING per second.
	/// It also spins trans[0] one way while expanding and the other while folding, with speed
	/// fading toward zero. The end snaps every item exactly in place, since the lerp only
	/// approaches the target.
	/// </summary>
	IEnumerator CoExpand ()
	{
		float timepos = 0;
		float duration = 1;

		while(timepos < duration) {
			trans[0].Rotate(0,0, ((mIsExpand)?-1:1) * ROTATE_SPEED * Time.deltaTime * (duration - timepos));

			for(int a = 0; a < trans.Length; a++)
				trans[a].localPosition = Vector3.Lerp(trans[a].localPosition, (mIsExpand)?pos[a]:Vector3.zero, DAMPING * Time.deltaTime);

			timepos += Time.deltaTime;
			yield return null;
		}
		for(int a = 0; a < trans.Length; a++)
			trans[a].localPosition = (mIsExpand)?pos[a]:Vector3.zero;
	}

	public bool isShow {
		get {
			return mIsShow;
		}
		set {
			if(mIsShow == value) return;

			mIsShow = value;

			// Hiding folds the column first; the slide then goes toward locators[0] when hidden
			// and locators[1] when shown.
			if(!mIsShow) isExpand = false;

			StopCoroutine("CoTransition");
			StartCoroutine("CoTransition");
		}
	}

	IEnumerator CoTransition ()
	{
		float timepos = 0;
		float duration = 1;

		while(timepos < duration) {
			groupTran.localPosition = Vector3.Lerp(groupTran.localPosition, locators[(mIsShow)?1:0].localPosition, Time.deltaTime * DAMPING);
			timepos += Time.deltaTime;
			
			yield return null;
		}
		groupTran.localPosition = locators[(mIsShow)?1:0].localPosition;
	}

	#endregion

	#region Primary Methods
	private void Initialize()
	{
		mIsExpand = false;

		pos = new Vector3[trans.Length];
		for(int a = 0; a < pos.Length; a++) 
			pos[a] = -Vector3.up * WIDTH * a;
		for(int a = 0; a < trans.Length; a++)
			trans[a].localPosition = Vector3.zero;

		mIsShow = false;

		groupTran.localPosition = locators[0].localPosition;
	}
	#endregion

	#region MonoBehaviour and Event Methods
	private void Awake()
	{
		Initialize();
	}

	private void Start()
	{
		// Sprites 0 and 1 mark sound effects on and off, and 2 and 3 mark music on and off. The
		// same choice is made again at the end of Start so the icons match the stored settings
		// from the first frame.
		btnSFX.mouseDownDelegate = () => {
			RadioController.instance.PlaySFX((int)RadioController.SFX.MENU_OK);
			RadioController.instance.isSFXEnable = !RadioController.instance.isSFXEnable;
			spriteWidgets[0].sprite2D = sprites[(RadioController.instance.isSFXEnable)?0:1];
		};

		btnBGM.mouseDownDelegate = () => {
			RadioController.instance.isBGMEnable = !RadioController.instance.isBGMEnable;
			spriteWidgets[1].sprite2D = sprites[(RadioController.instance.isBGMEnable)?2:3];
		};

		btnLeaderboard.mouseDownDelegate = () => {
			RadioController.instance.PlaySFX((int)RadioController.SFX.MENU_OK);
			leaderboardPanel.Show();
		};

		btnSetting.mouseDownDelegate = () => {
			RadioController.instance.PlaySFX((int)RadioController.SFX.MENU_OK);
			isExpand = !isExpand;
		};

		btnControlMode.mouseDownDelegate = () => {
			controlModePanel.Show();
		};

		btnShop.mouseDownDelegate = () => {
			shopPanel.Show();
		};

		//Set Sprite
		spriteWidgets[0].sprite2D = sprites[(RadioController.instance.isSFXEnable)?0:1];
		spriteWidgets[1].sprite2D = sprites[(RadioController.instance.isBGMEnable)?2:3];
	}

	private void OOnGUI()
	{
		if(UnityEngine.GUILayout.Button("Show")) {
			isShow = !isShow;
		}
	}
	#endregion
}
