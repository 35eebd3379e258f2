/*
 * Lets the player step through three control modes with left and right buttons, showing one child
 * object per mode and a lettered header. The chosen mode is saved in PlayerPrefs under
 * "ControlMode" and restored at start. Awake builds the mode state and button handlers, passes the
 * restored mode to the input switcher, then hides the panel.
 */
using UnityEngine;

public class ControlModePanel : MonoBehaviour {
	private const int MAX_MODE = 3;

	/// <summary>
	/// Index 0 is the panel root; indices 1 to MAX_MODE hold one object per mode, and only the
	/// object for the current mode is active.
	/// </summary>
	public GameObject[] objs;
	public Jalratra_NGUIButton[] buttons;
	public UILabel[] labels;

	public InputSwitcher inputSwitcher;

	public GameObject group { get { return objs[0]; } }
	public Jalratra_NGUIButton okButton { get { return buttons[0]; } }
	public Jalratra_NGUIButton leftButton { get { return buttons[1]; } }
	public Jalratra_NGUIButton rightButton { get { return buttons[2]; } }
	public UILabel headerLabel { get { return labels[0]; } }

	public RFC_State mode;


	public void Show () {
		group.SetActive(true);
	}

	public void Hide () {
		group.SetActive(false);
	}

	public void UpdateButton () {
		inputSwitcher.ChangeBtnMode(mode.state);
	}

	private void Initialize () {
		mode = new RFC_State(delegate(int oldState, int newState) {
			for(int i = 0; i < MAX_MODE; i ++) {
				objs[i + 1].SetActive(i == newState);
			}

			// States 0, 1 and 2 give the headers "Mode A", "Mode B" and "Mode C".
			headerLabel.text = "Mode " + (char)('A' + newState);
			PlayerPrefs.SetInt("ControlMode", newState);
		}, -1);

		mode.state = PlayerPrefs.GetInt("ControlMode", 0);

		okButton.mouseDownDelegate = Hide;
		rightButton.mouseDownDelegate = delegate() {
			// Right wraps forward from 2 to 0, and left wraps back from 0 to 2.
			if(mode.state + 1 == MAX_MODE) {
				mode.state = 0;
			} else {
				mode.state ++;
			}
		};
		leftButton.mouseDownDelegate = delegate() {
			if(mode.state - 1 < 0) {
				mode.state = MAX_MODE - 1;
			} else {
				mode.state --;
			}
		};

		UpdateButton();

		Hide();
	}

	void Awake () {
		Initialize();
	}
} // class
