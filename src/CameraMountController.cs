/*
 * Eases tran toward the locator picked by index for a fixed four seconds, then snaps it exactly
 * onto that locator.
 */
using UnityEngine;
using System.Collections;

public class CameraMountController : MonoBehaviour {
	public Transform tran;
	public Transform[] locators;

	private Transform curLocator;

	private float timepos;

	private float DAMPING = 10f;

	private IEnumerator CoMove() {
		timepos = 0f;
		while(timepos < 4f) {
			// Each frame closes DAMPING×deltaTime of the remaining gap, e.g. 10 × 0.016 = 16%;
			// Lerp clamps the factor at 1.
			tran.localPosition = Vector3.Lerp(tran.localPosition, curLocator.localPosition, DAMPING*Time.deltaTime);
			tran.localRotation = Quaternion.Lerp(tran.localRotation, curLocator.localRotation, DAMPING*Time.deltaTime);
			timepos += Time.deltaTime;

			yield return null;
		}
		tran.localPosition = curLocator.localPosition;
		tran.localRotation = curLocator.localRotation;
	}

	public void Move(int index, float _damping = 10f) {
		DAMPING = _damping;
		// Stopping by name first leaves one CoMove driving tran, and the new one restarts timepos
		// at zero.
		StopCoroutine("CoMove");
		curLocator = locators[index];
		StartCoroutine("CoMove");
	}
}
