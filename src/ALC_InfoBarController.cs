/*
 * A singleton that slides tran between two anchors. Show sets the label text and targets
 * locators[0]; Hide targets locators[1], which is also where the bar starts. Each call restarts a
 * one-second tween that eases toward the target and then snaps onto it.
 */
using UnityEngine;
using System.Collections;

public class ALC_InfoBarController : MonoBehaviour {
	public static ALC_InfoBarController Instance;
	
	public Transform tran;
	public Transform[] locators;
	public UILabel label;

	Transform target;

	void Awake () {
		Instance = this;
	}
	// Use this for initialization
	void Start () {
		tran.localPosition = locators[1].localPosition;
	}

	public void Show ( string text ) {
		label.text = text;

		target = locators[0];

		StopCoroutine ( "CoTween" );
		StartCoroutine ( "CoTween" );
	}

	public void Hide () {
		target = locators[1];

		StopCoroutine ( "CoTween" );
		StartCoroutine ( "CoTween" );
	}

	IEnumerator CoTween () {
		float timepos = 0f;
		while ( timepos < 1f) {
			tran.localPosition = Vector3.Lerp ( tran.localPosition, target.localPosition, Time.deltaTime * 10f );
			timepos += Time.deltaTime;
			yield return null;
		}

		tran.localPosition = target.localPosition;
	}
}
