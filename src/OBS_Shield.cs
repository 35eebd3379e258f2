/*
 * Action index 0 plays the shield's spin animation with no callback, and Reset restores the
 * shield.
 */
using UnityEngine;
public class OBS_Shield : AnimPerformer {

	public SpinAnimation shieldSpinAnim;

	public void BreakShield()
	{
		shieldSpinAnim.Play (null);
	}

	public override void Perform (int actionIndex)
	{
		if (actionIndex == 0)
		{
			BreakShield ();
		}
	}

	public override void Reset ()
	{
		shieldSpinAnim.Reset ();
	}
}
