/*
 * Shows a modal info panel with a header and detail text in one of three button layouts. Type 0
 * has no buttons, type 1 has one callback button, and type 2 has yes and no buttons. Each show
 * plays a paper sound and scales subGroup from zero to full size over 0.2 s, stopping any earlier
 * scale tween. The buttonType state picks which button group is active.
 */
using UnityEngine;
public class InfoPanel : MonoBehaviour {
	/// <summary>
	/// objs[0] is the panel root and objs[1..3] are the three button groups, so objs needs at least
	/// four entries.
	/// </summary>
	const int MAX_BUTTTON_TYPE = 3;

	public Jalratra_NGUIButton[] buttons;
	public UILabel[] labels;
	public GameObject[] objs;
	public Transform subGroup;
	public RadioController radioController;

	/// <summary>
	/// This holds the running scale tween so the next show or hide can stop it first, instead of
	/// two tweens fighting over subGroup.
	/// </summary>
	UAV_Node cacheNode;
	public RFC_State buttonType;

	public void ShowType0(string headerText, string detailText){
		radioController.PlaySFX ((int)RadioController.SFX.PAPER_FLIP);
		objs [0].SetActive (true);
		labels [0].text = headerText;
		labels [1].text = detailText;
		buttonType.state = 0;
		if(cacheNode != null)	cacheNode.Stop();
		cacheNode = UAV_ScaleNode.ScaleAction (subGroup, Vector3.zero, Vector3.one, 0.2f, 0, UAV_Manager.CubicEaseOut, true);
	}

	public void ShowType1(string headerText, string detailText, Jalratra_NGUIButton.EventDelegate callback = null){
		radioController.PlaySFX ((int)RadioController.SFX.PAPER_FLIP);
		objs [0].SetActive (true);
		labels [0].text = headerText;
		labels [1].text = detailText;
		// The previous delegate is replaced, so a null callback leaves the button with no action.
		buttons [0].mouseDownDelegate = callback;
		buttonType.state = 1;
		if(cacheNode != null)	cacheNode.Stop();
		cacheNode = UAV_ScaleNode.ScaleAction (subGroup, Vector3.zero, Vector3.one, 0.2f, 0, UAV_Manager.CubicEaseOut, true);
	}

	public void ShowType2(string headerText, string detailText, Jalratra_NGUIButton.EventDelegate yesCallback = null, Jalratra_NGUIButton.EventDelegate noCallback = null){
		radioController.PlaySFX ((int)RadioController.SFX.PAPER_FLIP);
		objs [0].SetActive (true);
		labels [0].text = headerText;
		labels [1].text = detailText;
		buttons [1].mouseDownDelegate = yesCallback;
		buttons [2].mouseDownDelegate = noCallback;
		buttonType.state = 2;
		if(cacheNode != null)	cacheNode.Stop();
		cacheNode = UAV_ScaleNode.ScaleAction (subGroup, Vector3.zero, Vector3.one, 0.2f, 0, UAV_Manager.CubicEaseOut, true);
	}

	/// <summary>
	/// This hides with no animation. Any running tween is not stopped.
	/// </summary>
	public void HideImmediate(){
		subGroup.localScale = Vector3.zero;
		objs [0].SetActive (false);
		buttonType.state = 0;
	}

	public void Hide(){
		if(cacheNode != null)	cacheNode.Stop();
		// The tween starts from the current scale, so hiding mid-show shrinks from that size. The
		// root is deactivated only when the tween completes.
		cacheNode = UAV_ScaleNode.ScaleAction (subGroup, subGroup.localScale, Vector3.zero, 0.2f, 0, UAV_Manager.CubicEaseOut, true, null, () => {
			objs [0].SetActive (false);
		});
		buttonType.state = 0;
	}
	
	
	/// <summary>
	/// The change handler activates only objs[newState + 1]. The initial state -1 differs from 0,
	/// so HideImmediate's state 0 counts as a change.
	/// </summary>
	void Awake () {
		buttonType = new RFC_State (
			(int oldState, int newState) => {
			for(int ind = 0;ind < MAX_BUTTTON_TYPE;ind ++)
				objs[ind + 1].SetActive(ind == newState);
		}, -1);
		HideImmediate ();
	}
}
