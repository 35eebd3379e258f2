/*
 * Controls the result screen's middle panel: the labels, the avatar sprite, a delayed new-record
 * badge and staged scale-in and scale-out animations. TranIn and TranOut run as string-named
 * coroutines and queue scale tasks on the motion manager. TranIn shows the first transform, then
 * the rest in sequence, while TranOut shrinks the first and then zeroes all. The avatar rocking is
 * switched off during both and back on partway through TranIn.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class ResultMidPanelController : MonoBehaviour {
	public UILabel[] labels;
	public UI2DSprite avatarWidget;
	public Transform[] trans;
	public Jalratra_JuicyMotionManager motionManager;
	public RotateBackAndForth avatarDugdigAnim;
	public GameObject newRecordObj;
	public Sprite[] sprites;

	/// <summary>
	/// These properties fix the order of the labels array: header, round score, best score, combo,
	/// coins, time.
	/// </summary>
	public UILabel headerLabel{
		get{return labels[0];}
	}
	public UILabel roundScoreLabel{
		get{return labels[1];}
	}
	public UILabel bestScoreLabel{
		get{return labels[2];}
	}
	public UILabel comboLabel{
		get{return labels[3];}
	}
	public UILabel coinsLabel{
		get{return labels[4];}
	}
	public UILabel timeUseLabel{
		get{return labels[5];}
	}

	string[] headerTexts = new string[]{
		"AWESOME !!",
		"AWESOME !!",
		"AWESOME !!",
		"AWESOME !!",
		"AWESOME !!",
		"AWESOME !!",
		"AWESOME !!",
		"AWESOME !!",
	};

	/// <summary>
	/// StopCoroutine with a string only stops coroutines started by name, which is why
	/// ShowNewRecord starts it with a string.
	/// </summary>
	public void HideNewRecord(){
		newRecordObj.SetActive (false);
		StopCoroutine ("CoShowNewRecord");
	}

	/// <summary>
	/// Restarting resets the 3 s delay, so repeated calls show the badge only once.
	/// </summary>
	public void ShowNewRecord(){
		StopCoroutine ("CoShowNewRecord");
		StartCoroutine ("CoShowNewRecord");
	}

	/// <summary>
	/// The sprite is first set to its native pixel size and then scaled to 0.725, so every sprite
	/// keeps its own proportions.
	/// </summary>
	public void SetSprite(int index){
		avatarWidget.sprite2D = sprites [index];
		avatarWidget.MakePixelPerfect ();
		avatarWidget.transform.localScale = Vector3.one * 0.725f;
	}

	IEnumerator CoShowNewRecord(){
		newRecordObj.SetActive (false);
		yield return new WaitForSeconds (3);
		newRecordObj.SetActive (true);
		JuicyMotionManager.Task task = new JuicyMotionManager.Task (newRecordObj.transform);
		task.states = GetTranStatesScaleDownExactgerateV2(newRecordObj.transform);
		motionManager.AddTask (task);
	}

	/// <summary>
	/// The badge drops from scale 5 to 0.8, overshoots to 1.2 and settles at 1. The steps carry
	/// values 0, 0.25, 0.15 and 0.15, and the position stays where it is.
	/// </summary>
	JuicyMotionManager.TranState[] GetTranStatesScaleDownExactgerateV2(Transform _tran){
		int index = 0;
		JuicyMotionManager.TranState[] states = new JuicyMotionManager.TranState[4];
		states[index ++] = new JuicyMotionManager.TranState(_tran.localPosition, Vector3.one * 5, Vector3.zero, 0);
		states[index ++] = new JuicyMotionManager.TranState(_tran.localPosition, Vector3.one*0.8f, Vector3.zero, 0.25f);
		states[index ++] = new JuicyMotionManager.TranState(_tran.localPosition, Vector3.one*1.2f, Vector3.zero, 0.15f);
		states[index ++] = new JuicyMotionManager.TranState(_tran.localPosition, Vector3.one, Vector3.zero, 0.15f);
		return states;
	}

	JuicyMotionManager.TranState[] GetTranStatesScaleDownExactgerate(Transform _tran){
		int index = 0;
		JuicyMotionManager.TranState[] states = new JuicyMotionManager.TranState[2];
		states[index ++] = new JuicyMotionManager.TranState(_tran.localPosition, Vector3.one, Vector3.zero, 0);
		states[index ++] = new JuicyMotionManager.TranState(_tran.localPosition, Vector3.zero, Vector3.zero, 0.2f);
		return states;
	}

	/// <summary>
	/// The element pops from zero to 1.2, dips to 0.8 in x and y and settles at 1. The steps carry
	/// values 0, 0.2, 0.15 and 0.25.
	/// </summary>
	JuicyMotionManager.TranState[] GetTranStatesScaleUpExactgerate(Transform _tran){
		int index = 0;
		JuicyMotionManager.TranState[] states = new JuicyMotionManager.TranState[4];
		states[index ++] = new JuicyMotionManager.TranState(_tran.localPosition, Vector3.zero, Vector3.zero, 0);
		states[index ++] = new JuicyMotionManager.TranState(_tran.localPosition, Vector3.one*1.2f, Vector3.zero, 0.2f);
		states[index ++] = new JuicyMotionManager.TranState(_tran.localPosition, new Vector3(0.8f, 0.8f,1), Vector3.zero, 0.15f);
		states[index ++] = new JuicyMotionManager.TranState(_tran.localPosition, new Vector3(1, 1,1), Vector3.zero, 0.25f);
		return states;
	}

	void AddScaleUpExactgerateTask(Transform _tran){
		JuicyMotionManager.Task task = new JuicyMotionManager.Task (_tran);
		task.states = GetTranStatesScaleUpExactgerate(_tran);
		motionManager.AddTask (task);
	}

	void AddScaleDownExactgerateTask(Transform _tran){
		JuicyMotionManager.Task task = new JuicyMotionManager.Task (_tran);
		task.states = GetTranStatesScaleDownExactgerate(_tran);
		motionManager.AddTask (task);
	}

	public void TranIn(){
		StartCoroutine ("CoTranIn");
	}

	public void TranOut(){
		StartCoroutine ("CoTranOut");
	}

	/// <summary>
	/// All transforms are zeroed first so nothing shows during the 1 s wait. With four transforms,
	/// trans[1..3] start at 1.5, 1.6 and 1.7 s.
	/// </summary>
	IEnumerator CoTranIn(){
		avatarDugdigAnim.isAnimate.stateBool = false;
		for (int i = 0; i < trans.Length; i++)
			trans [i].localScale = Vector3.zero;


		yield return new WaitForSeconds(1);
		avatarDugdigAnim.isAnimate.stateBool = true;
		AddScaleUpExactgerateTask (trans [0]);
		yield return new WaitForSeconds (0.5f);


		for (int i = 1; i < trans.Length; i++) {
			AddScaleUpExactgerateTask (trans [i]);
			yield return new WaitForSeconds (0.1f);
		}
	}

	/// <summary>
	/// Only trans[0] gets an animated shrink. After 1.5 s every transform is snapped to zero.
	/// Nothing stops a running TranIn, which can still scale items up.
	/// </summary>
	IEnumerator CoTranOut(){
		avatarDugdigAnim.isAnimate.stateBool = false;
		

		AddScaleDownExactgerateTask (trans [0]);
		yield return new WaitForSeconds (1.5f);
		for (int i = 0; i < trans.Length; i++)
			trans [i].localScale = Vector3.zero;
	}
}
