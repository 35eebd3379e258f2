/*
 * Shows a log's state after a cut. Index 2 or more shows woodOld and index 1 shows woodHit, and
 * both also spawn a cut-wood effect for 2 seconds. Zero or less shows woodFail alone.
 */
using UnityEngine;
public class OBS_Wood : AnimPerformer
{
	public GameObject cutwood;
	public Transform pivot_cutwood;
	public GameObject woodfull;
	public GameObject woodOld;
	public GameObject woodHit;
	public GameObject woodFail;

    public override void Perform (int actionIndex)
	{
		if (actionIndex >= 2)
		{
			Destroy(Instantiate(cutwood, pivot_cutwood.position, Quaternion.Euler(0, 180, 0)), 2);

			woodfull.SetActive(false);
			woodOld.SetActive(true);
			woodHit.SetActive(false);
			woodFail.SetActive(false);
		}
		else if (actionIndex >= 1)
		{
			Destroy(Instantiate(cutwood, pivot_cutwood.position, Quaternion.Euler(0, 180, 0)), 2);

			woodfull.SetActive(false);
			woodOld.SetActive(false);
			woodHit.SetActive(true);
			woodFail.SetActive(false);
		}
		else
		{
			woodfull.SetActive(false);
            woodOld.SetActive(false);
            woodHit.SetActive(false);
            woodFail.SetActive(true);
		}
	}

	public override void Reset ()
	{
		// The fail object goes back to the full log's position before it is hidden, since it may
		// have moved while shown.
		woodFail.transform.position = woodfull.transform.position;
		woodfull.SetActive(true);
		woodOld.SetActive(false);
		woodHit.SetActive(false);
		woodFail.SetActive(false);
	}
}
