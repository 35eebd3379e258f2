/*
 * For index 0, spawns blood and slash effects at the pivot, and each is destroyed after 2 seconds.
 * Every index then plays custom monster animation 1 with a random value from 0.2 to 0.5.
 */
using UnityEngine;

public class OBS_Blood : AnimPerformer {

	public GameObject slash;
	public GameObject blood;
	public Transform privot;

	public MonsterModelController monsterController;

	public override void Perform (int actionIndex)
	{
		if(actionIndex == 0)
		{
			Destroy (Instantiate (blood,privot.position,privot.rotation) , 2);

			Destroy (Instantiate (slash,privot.position,Quaternion.identity) , 2);
		}

		monsterController.PlayCustomAnimation (1, UnityEngine.Random.Range(0.2f,0.5f));
	}

	public override void Reset ()
	{
		
	}
}
