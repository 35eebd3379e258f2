/*
 * Plays the intro before gameplay. PlayPreIntro resets the scene and starts a coroutine that walks
 * the avatar, moves the camera and shows the town name. It then slides the avatar to the origin
 * and calls the finish callback. Reset stops any running intro.
 */
using UnityEngine;
using System.Collections;

public class PreIntroAnimator : MonoBehaviour {

	public delegate void ActionCallback();

	public TownSignAnim townSignAnim;
	public CameraMountController cameraMountController;
	public Transform avatarModelTran;
	public ModelController avatarModelController;
	public ActionCallback finishPreIntroCallback;

	Vector3 AVATAR_PRE_POS = new Vector3(0f, 0f, -3f);

	private void Initialize()
	{
		avatarModelTran.localPosition = AVATAR_PRE_POS;
	}

	public void Setup()
	{
		cameraMountController.Move(2, 10f);
	}

	public void Reset()
	{
		StopAllCoroutines();
		avatarModelTran.localPosition = AVATAR_PRE_POS;
		cameraMountController.Move(2, 10f);
		finishPreIntroCallback = null;
	}

	public void PlayPreIntro(ActionCallback callback = null)
	{
		// Reset runs first, so a second call cancels a running intro and drops its callback.
		Reset();
		finishPreIntroCallback = callback;
		StartCoroutine("CoPreIntro");
	}

	private IEnumerator CoPreIntro()
	{
		avatarModelController.PlayAnimation((int)ModelController.ActionName.Walk, 4f);
		yield return new WaitForSeconds(1f);

		cameraMountController.Move(0, 2f);

		//SHOW TOWN NAME
		townSignAnim.ShowSeq(KnightGameplay00.Instance.GetThemeName());
		yield return new WaitForSeconds(1.2f);

		//MOVE AVATAR TO INIT POSITION
		float timepos = 0;
		float duration = 2.2f;
		while (timepos < duration)
		{
			// Over 2.2 seconds z goes from -3 to 0, for example -1.5 at 1.1 seconds. The loop can
			// end before the fraction reaches 1, hence the snap to zero after it.
			avatarModelTran.localPosition = Vector3.Lerp(AVATAR_PRE_POS, Vector3.zero, timepos / duration);
			timepos += Time.deltaTime;
			yield return null;
		}
		avatarModelTran.localPosition = Vector3.zero;
		yield return new WaitForSeconds(1f);

		//CALLBACK
		if (finishPreIntroCallback != null)
		{
			finishPreIntroCallback();
		}
	}

	void Awake()
	{
		Initialize();
	}

	void OOnGUI()
	{
		if (GUILayout.Button("PreIntro"))
		{
			PlayPreIntro();
		}
	}
}
