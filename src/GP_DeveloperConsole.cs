/*
 * Runs an on-screen developer overlay. A corner button toggles isShow, and all devObjects follow
 * it. While shown, the overlay draws tunable sliders and a 10 by 10 grid. Otherwise it draws the
 * status bars that other components refresh through SetBar. Update polls every registered key
 * command each frame and calls its delegate on key down. Bars and sliders live in fixed indexed
 * slots, so each caller has to use an index within the array sizes.
 */
using UnityEngine;
using System.Collections.Generic;

public class GP_DeveloperConsole : MonoBehaviour {
	private const int NUMBER_OF_GRID = 10;

	public static GP_DeveloperConsole controller;

	public Dictionary<string, CommandDelegate> commandDict = new Dictionary<string, CommandDelegate>();
	public delegate void CommandDelegate();
	public void AddKeyCommand(string key, CommandDelegate commandDelegate) {
		// Dictionary.Add throws if a key is registered twice, so each key string can hold only one
		// command.
		commandDict.Add(key, commandDelegate);
	}

	public bool isShow = false;
	public Texture whiteTexture;
	Rect drawRect;

	/// <summary>
	/// There are five bar slots, so SetBar indices run from 0 to 4; the index also picks the bar's
	/// colour and its row on screen.
	/// </summary>
	float[] barRatios = new float[5];
	bool[] activeBars = new bool[5];
	Color[] barColors = new Color[5] {Color.magenta, Color.cyan, Color.green, Color.yellow, Color.red};
	string[] barNames = new string[5];

	/// <summary>
	/// There are ten slider slots, indexed 0 to 9 by SetSlider and GetSliderValue.
	/// </summary>
	string[] sliderNames = new string[10];
	bool[] activeSliders = new bool[10];
	float[] sliderValues = new float[10];
	float[] sliderDisplayValues = new float[10];

	public GameObject[] devObjects;

	void Awake() {
		controller = this;
	}

	public SimpleButton petButton;

	public TextMesh versionLabel;
	string VERSION {
		get {
			return "ver 20150205_04";
		}
	}

	void Start () {
		petButton.mouseDownDelegate = () => {
			PetController.controller.isShow = !PetController.controller.isShow;
		};
		// The pet button starts hidden; pressing it flips PetController's isShow.
		petButton.gameObject.SetActive(false);

		versionLabel.text = VERSION;
	}

	void Update() {
		foreach(KeyValuePair<string, CommandDelegate> command in commandDict) {
			if(Input.GetKeyDown(command.Key)) {
				command.Value();
			}
		}
	}

	void OnGUI() {
		if(DisplayIsShowButton()) {
			isShow = !isShow;
			for(int i=0; i<devObjects.Length; i++) {
				devObjects[i].SetActive(isShow);
			}
		}

		if(isShow) {
			DisplaySlider();
			DrawGrid();
		} else {
			DisplayBars();
		}
	}

	bool DisplayIsShowButton() {
		drawRect.x = Screen.width * 0.9f;
		drawRect.y = 0;
		drawRect.width = Screen.width * 0.1f;
		drawRect.height = Screen.height * 0.1f;

		return GUI.Button(drawRect, isShow ? "Exit" : "Setting");
	}

	void DrawGrid() {
		GUI.color = Color.white * 0.2f;
		for(int i=0; i<NUMBER_OF_GRID; i++) {
			// The lines sit at tenths of the screen; on a 1000-pixel-wide screen they fall at x =
			// 0, 100, up to 900, each 4 pixels thick.
			drawRect.x = Screen.width * (i / (float)NUMBER_OF_GRID);
			drawRect.y = 0;
			drawRect.width = 4f;
			drawRect.height = Screen.height;
			GUI.DrawTexture(drawRect, whiteTexture);
		}
		for(int i=0; i<NUMBER_OF_GRID; i++) {
			drawRect.x = 0;
			drawRect.y = Screen.height * (i / (float)NUMBER_OF_GRID);
			drawRect.width = Screen.width;
			drawRect.height = 4f;
			GUI.DrawTexture(drawRect, whiteTexture);
		}
	}

	public void SetBar(int index, bool isActive, float _value, string name) {
		barRatios[index] = _value;
		activeBars[index] = isActive;
		barNames[index] = name;
	}

	void DisplayBars() {
		for(int i=0; i<activeBars.Length; i++) {
			if(!activeBars[i]) continue;

			GUI.color = barColors[i] * 0.8f;
			drawRect.x = 0;
			// Each bar takes one row 5% of the screen height tall; its width is the ratio times
			// 20% of the screen width, so a ratio of 0.5 fills 10%, and the name button sits just
			// past the full width.
			drawRect.y = Screen.height * 0.05f * i;
			drawRect.width = Screen.width * 0.2f * barRatios[i];
			drawRect.height = Screen.height * 0.05f;
			GUI.DrawTexture(drawRect, whiteTexture);
			GUI.color = Color.white;
			drawRect.x = Screen.width * 0.2f;
			drawRect.width = Screen.width * 0.1f;
			GUI.Button(drawRect, barNames[i]);
		}
	}

	/// <summary>
	/// _value sets the scrollbar position, while displayValue is only the number printed beside it.
	/// </summary>
	public void SetSlider(int index, bool isActive, string name, float _value, float displayValue) {
		activeSliders[index] = isActive;
		sliderNames[index] = name;
		sliderValues[index] = _value;
		sliderDisplayValues[index] = displayValue;
		
	}
	public float GetSliderValue(int index) {
		return sliderValues[index];
	}
	
	void DisplaySlider() {
		drawRect.height = Screen.height * 0.05f;
		float width = Screen.width * 0.3f;
		for(int i=0; i<activeSliders.Length; i++) {
			if(!activeSliders[i]) continue;
			
			drawRect.x = Screen.width * 0.5f;
			drawRect.y = Screen.height * (i * 0.05f);
			drawRect.width = width;
			// With a thumb size of 0.1 and a right end of 1.1, the value runs from 0 to 1; writing
			// it back lets GetSliderValue return what the user dragged.
			sliderValues[i] = GUI.HorizontalScrollbar(drawRect, sliderValues[i], 0.1f, 0, 1.1f);
			drawRect.x = Screen.width * 0.8f;
			drawRect.width = Screen.width * 0.1f;
			GUI.Button(drawRect, sliderNames[i] + " : " + sliderDisplayValues[i].ToString("n2"));
		}
	}
	

}
