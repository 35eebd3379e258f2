using UnityEngine;
using System.Collections;

/// <summary>
/// Turns a transform about z in proportion to a displacement; with isAutoMove it turns by itself
/// every frame.
/// </summary>
public class WG_RotateDistance : MonoBehaviour {

	//--------------------------------------------------
	// public members

	public bool isAutoMove;
	public Transform tran;
	
	//--------------------------------------------------
	// private members

	float mDisplacement;
	
	//--------------------------------------------------
	// parameters

	public float relativeSpeed = 0.3f;

	//--------------------------------------------------
	// methods

	public void UpdateOffset( float displacement )
	{	
		tran.localEulerAngles = Vector3.forward * (displacement * relativeSpeed);
		mDisplacement = displacement;
	}

	void Start()
	{
		if( isAutoMove )
		{
			StartCoroutine( "CoUpdate" );
		}
	}

	IEnumerator CoUpdate()
	{
		while(true)
		{
			UpdateOffset( mDisplacement + Time.deltaTime );
			yield return null;
		}
	}

}
