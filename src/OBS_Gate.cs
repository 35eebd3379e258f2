/*
 * Swaps the gate's materials by state. The delegate handed to RFC_State in Awake puts mats[0] on
 * rendererA and mats[1] on every rendererB for state 0, and mats[2] and mats[3] for any other
 * state. Perform stores the action index as the state.
 */
using UnityEngine;

public class OBS_Gate : AnimPerformer
{
	public Material[] mats;
	public MeshRenderer rendererA;
	public MeshRenderer[] rendererB;
	private RFC_State isOpacity;

	private void Awake()
	{
		this.isOpacity = new RFC_State(delegate(int oldState, int newState)
		{
			if (newState == 0)
			{
				this.rendererA.material = this.mats[0];
				for (int i = 0; i < this.rendererB.Length; i++)
				{
					this.rendererB[i].material = this.mats[1];
				}
			}
			else
			{
				this.rendererA.material = this.mats[2];
				for (int j = 0; j < this.rendererB.Length; j++)
				{
					this.rendererB[j].material = this.mats[3];
				}
			}
		}, 0);
	}

	public override void Perform(int actionIndex)
	{
		this.isOpacity.state = actionIndex;
	}

	public override void Reset()
	{
		this.isOpacity.state = 0;
	}
}
