/*
 * Plays a stage transition overlay. Show sets isShow to 1, which turns on every object, fades the
 * backdrop widget from 0 to 0.5 alpha and then slides three transforms in with delays of 0, 0.2
 * and 0.4 seconds. Hide sets it to 0, which plays the reverse and turns the objects off once the
 * last slide ends. Awake stores this component in the static instance and starts with every object
 * off.
 */
using UnityEngine;

public class StageSaperatorPanel : MonoBehaviour {
	public static StageSaperatorPanel instance = null;

	public Jalratra_JuicyMotionManager motionManager;

	public GameObject[] objs;
	public Transform[] trans;
	public UIWidget[] widgets;
	public UILabel[] labels;

	public RFC_State isShow;

	private Transform rightTriTran { get { return trans[0]; } }
	private Transform monsTran { get { return trans[1]; } }
	private Transform headerLabelTran { get { return trans[2]; } }

	private UIWidget fadeParent { get { return widgets[0]; } }
	private UIWidget loadingWidet { get { return widgets[1]; } }

	public void Show () {
		isShow.state = 1;
	} // method

	public void Hide () {
		isShow.state = 0;
	} // method

	private void Initialize () {
		this.isShow = new RFC_State(delegate(int oldState, int newState) {
			// Setting the state it already has does nothing, so a repeated Show does not restart
			// the animation.
			if(oldState == newState) { return; }

			if(newState == 1) {
				for(int i = 0; i < this.objs.Length; i ++) {
					this.objs[i].SetActive(true);
				}

				// The slides are only set up when the 0.5 second fade completes. The header move,
				// with its 0.4 second delay, is built and passed into the call that moves
				// monsTran.
				UAV_AlphaNode.AlphaAction(this.fadeParent, 0, 0.5f, 0.5f, 0, true, null, delegate() {
					UAV_MovementNode.MoveAction(this.rightTriTran, new Vector3(524, -134, 0), new Vector3(-505, -134, 0), 0.5f, 0, UAV_Manager.QuintEaseOut, true, null, null);
					UAV_MovementNode.MoveAction(this.monsTran, new Vector3(500, -63, 0), new Vector3(-344, -63, 0), 0.5f, 0.2f, UAV_Manager.BounceEaseOut, true,
						UAV_MovementNode.MoveAction(this.headerLabelTran, new Vector3(-1000, 289, 0), new Vector3(37, 289, 0), 0.5f, 0.4f, UAV_Manager.QuintEaseOut, false, null, null)
					, null);
				});
			} else if(newState == 0) {
				// On hide, the fade and the triangle slide start together, the header follows
				// after 0.1 seconds and monsTran after 0.2 seconds.
				UAV_AlphaNode.AlphaAction(this.fadeParent, 0.5f, 0, 0.5f, 0, true, null, null);
				UAV_MovementNode.MoveAction(this.rightTriTran, new Vector3(-505, -134, 0), new Vector3(524, -134, 0), 0.5f, 0, UAV_Manager.QuintEaseOut, true, null, null);
				UAV_WaitNode.WaitAction(0.1f, UAV_MovementNode.MoveAction(this.headerLabelTran, new Vector3(37, 289, 0), new Vector3(-1000, 289, 0), 0.5f, 0, UAV_Manager.QuintEaseOut, false, null, null), null, true);
				// The objects are switched off only in this last move's callback, so they stay
				// visible until every slide has left the screen.
				UAV_WaitNode.WaitAction(0.2f, UAV_MovementNode.MoveAction(this.monsTran, new Vector3(-344, -63, 0), new Vector3(500, -63, 0), 0.5f, 0, UAV_Manager.QuintEaseOut, false, null, delegate() {
					for(int i = 0; i < this.objs.Length; i ++) {
						this.objs[i].SetActive(false);
					}
				}), null, true);
			}
		}, 0);

		// The state starts at 0, so the objects begin inactive without playing the hide animation.
		for(int i = 0; i < this.objs.Length; i ++) {
			this.objs[i].SetActive(false);
		}
	} // method

	void Awake () {
		instance = this;

		this.Initialize();
	} // method

	void OOnGUI() {
		if(GUILayout.Button("Hide")) { this.isShow.state = 0; }
		if(GUILayout.Button("Show")) { this.isShow.state = 1; }
	} // method

} // class
