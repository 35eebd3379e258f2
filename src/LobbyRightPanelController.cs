/*
 * Runs the lobby's right-side entrance and exit animations by queuing keyframe tasks on
 * motionManager from timed coroutines, and shows or hides the left panel at the end of each. The
 * first TranIn plays a full sequence: background zoom, then trans[0], then trans[1] and trans[2].
 * Later calls only pop trans[1] and trans[2] back in. Reset puts each transform into the start
 * pose those sequences expect, and ShowProfileObj swaps the login button for a profile view.
 */
using System.Collections;
using UnityEngine;

public class LobbyRightPanelController : MonoBehaviour
{
	private const float WIDTH = 120;
	private const float DAMPING = 10f;

	public Transform[] trans;
	public Jalratra_NGUIButton[] buttons;
	public Transform groupTran;
	public Transform[] locators;
	public UILabel playBtnLabel;

	public GameObject profileObj;
	public UILabel profileNameLabel;
	public UITexture profilePic;
	public Jalratra_JuicyMotionManager motionManager;
	public LobbyLeftPanelController leftPanelController;

	/// <summary>
	/// Set by the first TranIn and not cleared anywhere in this class, so TranIn runs Reset and the
	/// full sequence only once.
	/// </summary>
	private bool isAlreadyTranIn;

	#region Getter & Setter

	public Jalratra_NGUIButton btnPlay { get { return buttons[0]; } }
	public Jalratra_NGUIButton btnFbLogin { get { return buttons[1]; } }

	public void SetPlayButtonLabel(string text)
	{
		playBtnLabel.text = text;
	}

	public void SetProfileName(string text)
	{
		profileNameLabel.text = text;
	}

	public void SetProfilePic(Texture tex)
	{
		profilePic.mainTexture = tex;
	}

	public void ShowProfileObj(string name, Texture tex)
	{
		SetProfileName(name);
		SetPlayButtonLabel("Play");
		SetProfilePic(tex);

		// The login button is hidden and its delegate cleared so it cannot fire again.
		btnFbLogin.gameObject.SetActive(false);
		btnFbLogin.mouseDownDelegate = null;

		profileObj.SetActive(true);
	}

	public bool GetIsAlreadyTranIn()
	{
		return isAlreadyTranIn;
	}
	#endregion

	#region TranState methods
	/// <summary>
	/// Four states for one task. The first vector moves from x 500 to x 0 at the transform's
	/// current y. The second goes 0, then 1.2 by 0.8, then 0.8 by 1.5, then 1 by 1: a squash and
	/// stretch before settling.
	/// </summary>
	JuicyMotionManager.TranState[] GetTranStatesPopScaleUp(Transform _tran)
	{
		int cacheIndex = 0;
		JuicyMotionManager.TranState[] states = new JuicyMotionManager.TranState[4];
		states[cacheIndex++] = new JuicyMotionManager.TranState(new Vector3(500, _tran.localPosition.y,0),Vector3.zero,Vector3.zero,0);
		states[cacheIndex++] = new JuicyMotionManager.TranState(new Vector3(0, _tran.localPosition.y,0),new Vector3(1.2f, 0.8f,1),Vector3.zero,0.2f);
		states[cacheIndex++] = new JuicyMotionManager.TranState(new Vector3(0, _tran.localPosition.y,0),new Vector3(0.8f, 1.5f,1),Vector3.zero,0.15f);
		states[cacheIndex++] = new JuicyMotionManager.TranState(new Vector3(0, _tran.localPosition.y,0),new Vector3(1f, 1f,1),Vector3.zero,0.25f);
		return states;
	}
	/// <summary>
	/// The reverse path in three states, starting from the current scale and ending at x 500 with
	/// zero scale; AddPopScaleDownTask marks its task as linear.
	/// </summary>
	JuicyMotionManager.TranState[] GetTranStatesPopScaleDown(Transform _tran)
	{
		int cacheIndex = 0;
		JuicyMotionManager.TranState[] states = new JuicyMotionManager.TranState[3];
		states[cacheIndex++] = new JuicyMotionManager.TranState(new Vector3(0, _tran.localPosition.y,0),_tran.localScale,Vector3.zero,0);
		states[cacheIndex++] = new JuicyMotionManager.TranState(new Vector3(0, _tran.localPosition.y,0),new Vector3(1.2f, 0.8f,1),Vector3.zero,0.15f);
		states[cacheIndex++] = new JuicyMotionManager.TranState(new Vector3(500, _tran.localPosition.y,0),new Vector3(0f, 0f,0),Vector3.zero,0.2f);
		return states;
	}
	JuicyMotionManager.TranState[] GetTranStatesScaleUpExactgerate(Transform _tran)
	{
		int cacheIndex = 0;
		JuicyMotionManager.TranState[] states = new JuicyMotionManager.TranState[4];
		states[cacheIndex++] = new JuicyMotionManager.TranState(_tran.localPosition,Vector3.zero,Vector3.zero,0);
		states[cacheIndex++] = new JuicyMotionManager.TranState(_tran.localPosition,Vector3.one * 1.2f,Vector3.zero,0.2f);
		states[cacheIndex++] = new JuicyMotionManager.TranState(_tran.localPosition,new Vector3(0.8f, 0.8f,1),Vector3.zero,0.15f);
		states[cacheIndex++] = new JuicyMotionManager.TranState(_tran.localPosition,new Vector3(1f, 1f,1),Vector3.zero,0.25f);
		return states;
	}
	JuicyMotionManager.TranState[] GetTranStatesZoomBG(Transform _tran)
	{
		int cacheIndex = 0;
		JuicyMotionManager.TranState[] states = new JuicyMotionManager.TranState[2];
		// Starts at 2.5 times size, the scale Reset gives trans[3], and ends at normal size.
		states[cacheIndex++] = new JuicyMotionManager.TranState(_tran.localPosition,Vector3.one * 2.5f,Vector3.zero,0);
		states[cacheIndex++] = new JuicyMotionManager.TranState(_tran.localPosition,Vector3.one,Vector3.zero,1);
		return states;
	}
	#endregion

	private void AddPopScaleUpTask(Transform _tran)
	{
		JuicyMotionManager.Task task = new JuicyMotionManager.Task(_tran);
		task.states = GetTranStatesPopScaleUp(_tran);
		motionManager.AddTask (task);
	}

	private void AddPopScaleDownTask(Transform _tran)
	{
		JuicyMotionManager.Task task = new JuicyMotionManager.Task(_tran);
		task.states = GetTranStatesPopScaleDown(_tran);
		task.isLinearInterpolate = true;
		motionManager.AddTask (task);
	}

	private void AddScaleUpExactgerateTask(Transform _tran)
	{
		JuicyMotionManager.Task task = new JuicyMotionManager.Task(_tran);
		task.states = GetTranStatesScaleUpExactgerate(_tran);
		motionManager.AddTask (task);
	}

	/// <summary>
	/// Puts each transform at its sequence's first state: background at 2.5 scale, trans[0] at zero
	/// scale, trans[1] and trans[2] at x 600, and the left panel hidden.
	/// </summary>
	public void Reset()
	{
		StopCoroutine("CoTest");

		trans[3].localScale = Vector3.one * 2.5f;
		trans[0].localScale = Vector3.zero;
		trans[1].localPosition = new Vector3(600, trans[1].localPosition.y, trans[1].localPosition.z);
		trans[2].localPosition = new Vector3(600, trans[2].localPosition.y, trans[2].localPosition.z);
		

		leftPanelController.isShow = false;
	}

	public void TranIn()
	{
		// Cancels a pending in or out sequence so two never interleave; it stops only this
		// component's coroutines.
		StopAllCoroutines();
		if(isAlreadyTranIn) {
			StartCoroutine("CoTranIn");
		} else {
			isAlreadyTranIn = true;
			Reset();
			StartCoroutine("CoTranInFull");
		}
	}

	public void TranOut()
	{
		StopAllCoroutines();
		StartCoroutine("CoTranOut");
	}

	/// <summary>
	/// trans[1] leaves at 0 s, trans[2] at 0.1 s, and the left panel hides at 1.1 s.
	/// </summary>
	IEnumerator CoTranOut()
	{
		AddPopScaleDownTask(trans[1]);
		yield return new WaitForSeconds(0.1f);
		AddPopScaleDownTask(trans[2]);
		yield return new WaitForSeconds(1f);

		leftPanelController.isShow = false;
	}

	#region MonoBehaviour and Event Methods
	private void Awake()
	{
		Reset();
	}

	void OOnGUI()
	{
		if(GUILayout.Button("TranIn")) {
			Reset();
			StartCoroutine("CoTranInFull");
		}
	}
	#endregion

	/// <summary>
	/// trans[1] pops in at 0 s, trans[2] at 0.1 s, and the left panel shows at 0.6 s.
	/// </summary>
	IEnumerator CoTranIn()
	{
		AddPopScaleUpTask(trans[1]);
		yield return new WaitForSeconds(0.1f);
		AddPopScaleUpTask(trans[2]);
		yield return new WaitForSeconds(0.5f);

		leftPanelController.isShow = true;
	}

	/// <summary>
	/// Timeline: background zoom at 0 s, trans[0] scale-up with its sound at 1 s, trans[1] at 1.5
	/// s, trans[2] at 1.6 s, and the left panel shown at 2.1 s.
	/// </summary>
	IEnumerator CoTranInFull()
	{
		JuicyMotionManager.Task task = new JuicyMotionManager.Task(trans[3]);
		task.states = GetTranStatesZoomBG(trans[3]);
		task.isLinearInterpolate = true;
		motionManager.AddTask (task);

		yield return new WaitForSeconds(1f);

		AddScaleUpExactgerateTask(trans[0]);
		RadioController.instance.PlaySFX((int)RadioController.SFX.WHAO);
		
		yield return new WaitForSeconds(0.5f);

		AddPopScaleUpTask(trans[1]);
		yield return new WaitForSeconds(0.1f);

		AddPopScaleUpTask(trans[2]);
		yield return new WaitForSeconds(0.5f);

		leftPanelController.isShow = true;
	}
}
