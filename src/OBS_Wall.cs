/*
 * Shows barrier hits with three hit objects and a fail object. Each hit of index 1 or more also
 * spawns a cut-wall effect at its pivot, turned 180 degrees about Y and destroyed after 2 seconds.
 */
using UnityEngine;
public class OBS_Wall : AnimPerformer
{
	public GameObject cutwall;
	public Transform pivot_cutwall;
	public GameObject barrier;
	public GameObject barrierWallhit1;
	public GameObject barrierWallhit2;
	public GameObject barrierWallhit3;
	public GameObject barrierFail;
	private int atkAmount;

	public override void Perform (int actionIndex)
	{
		// Index 3 or more shows hit object 1, index 2 shows object 2 and index 1 shows object 3.
		// Zero or below hides the barrier and shows the fail object, with no cut-wall effect.
		if (actionIndex >= 3)
		{
			Destroy (Instantiate (cutwall, pivot_cutwall.position, Quaternion.Euler (0, 180, 0)), 2);
			barrierWallhit1.SetActive(true);
			barrierWallhit2.SetActive(false);
			barrierWallhit3.SetActive(false);
		}
		else if (actionIndex >= 2)
		{
			Destroy (Instantiate (cutwall, pivot_cutwall.position, Quaternion.Euler (0, 180, 0)), 2);
			barrierWallhit1.SetActive(false);
			barrierWallhit2.SetActive(true);
			barrierWallhit3.SetActive(false);
		}
		else if (actionIndex >= 1)
		{
			Destroy (Instantiate (cutwall, pivot_cutwall.position, Quaternion.Euler (0, 180, 0)), 2);
			barrierWallhit1.SetActive(false);
			barrierWallhit2.SetActive(false);
			barrierWallhit3.SetActive(true);
		}
		else
		{
			barrier.SetActive(false);
			barrierFail.SetActive(true);
		}
	}

	public override void Reset ()
	{
		barrier.SetActive (true);
		barrierWallhit1.SetActive (false);
		barrierWallhit2.SetActive (false);
		barrierWallhit3.SetActive (false);
		barrierFail.SetActive(false);
	}
}
