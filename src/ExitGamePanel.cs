/*
 * A confirmation panel that opens when Escape is pressed while it is hidden. Yes quits the
 * application and No closes the panel; Awake wires both buttons and starts the panel hidden.
 */
using UnityEngine;

public class ExitGamePanel : MonoBehaviour {
	public GameObject obj;

	public Jalratra_NGUIButton[] buttons;
	public Jalratra_NGUIButton yesButton { get { return buttons[0]; } }
	public Jalratra_NGUIButton noButton { get { return buttons[1]; } }

	public void Show() {
		obj.SetActive(true);
	}

	public void Hide() {
		obj.SetActive(false);
	}

	void Awake () {
		yesButton.mouseDownDelegate = delegate() {	Application.Quit();	};
		noButton.mouseDownDelegate = delegate() {	Hide();	};

		Hide();
	}

	void Update() {
		if(Input.GetKeyDown(KeyCode.Escape) && !this.obj.activeSelf) {
			Show();
		}
	}
} // class
