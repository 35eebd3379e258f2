/*
 * Holds scene effect objects and methods that toggle lasting effects (berserk, power start, null
 * stone, hammer) or spawn timed particle copies parented to pivot transforms. Awake sets the
 * static instance for callers and calls Reset, which hides the null stone, berserk and hammer and
 * resets the hammer spin. Spawned copies are destroyed after fixed lifetimes of 1 to 4 seconds.
 */
using UnityEngine;

public class Test_Paticle : MonoBehaviour {

	//-------------------------------------------------------------------
	// public members

	public static Test_Paticle instance;
	// Particle System
	public GameObject berserk;
	public GameObject powerStartParticle;
	public GameObject hammerObj;
	public SpinAnimation hammerSpinAnim;
	public Transform privotHammer;
	public GameObject potion;
	public GameObject smoke;
	public Transform privotFloor;
	public GameObject recovery;
	public Transform privotCenter;
	/// <summary>
	/// Holds only the latest holy particle; earlier copies are still removed by their own timers.
	/// </summary>
	GameObject _recovery;
	public GameObject ringPowerStart;
	public Transform privotRing;
	public GameObject nullStone;
	public GameObject nullStoneFail;
	public GameObject hammerParticle;

	//-------------------------------------------------------------------
	// private methods

	void Awake()
	{
		instance = this;
		Reset();
	}

	public void Reset()
	{
		nullStone.SetActive( false );
		berserk.SetActive( false );
		hammerObj.SetActive( false );
		hammerSpinAnim.Reset();
	}


	// DEBUG ----------------

	void UUpdate()
	{
		// Keys 1 and 2 trigger the null stone and its failure effect.
		if( Input.GetKeyDown("1") )
		{
			CreateNullStone();
		}
		else if( Input.GetKeyDown("2") )
		{
			CreateNullStoneFail();
		}
	}
	
	
	// BERSERK ----------------
	
	public void SetActiveBerserkParticle( bool isActive )
	{
		berserk.SetActive( isActive );
	}

	public void SetActiveHammer( bool isActive )
	{
		// Reparents to privotHammer on each call, undoing the move to privotCenter made by
		// DeactivateHammerWithAnim.
		hammerObj.transform.parent = privotHammer;
		hammerSpinAnim.Reset();
		hammerObj.SetActive( isActive );
	}
	
	public void DeactivateHammerWithAnim()
	{
		// Moves the hammer to the center and forces it active so the spin plays; the callback
		// hides it when Play finishes.
		hammerObj.transform.parent = privotCenter;
		hammerObj.SetActive( true );
		{
			hammerSpinAnim.SpawnParticle( 0, Vector3.zero );
			hammerSpinAnim.Play(
				()=>
				{
					hammerObj.SetActive( false );
				}
				, 1f, 0f );
		}
	}

	// HIT_DAMAGE	--------------

	public void CreateHammerParticle()
	{
		// Placed 1.5 units ahead of privotCenter with its rotation, then tilted -45 degrees about
		// its own x axis.
		var go = GameObject.Instantiate( hammerParticle, privotCenter.position + privotCenter.forward * 1.5f, privotCenter.rotation ) as GameObject;
		go.transform.Rotate( -45, 0, 0 );
		Destroy( go, 1f );
	}


	// COMBO_BONUS HEAL HIT	------------


	public void CreatePotion()
	{
		var go = GameObject.Instantiate( potion, privotFloor.position, privotFloor.rotation ) as GameObject;
		// Parented so it follows the floor pivot until destroyed 2.5 s later.
		go.transform.parent = privotFloor.transform;

		GameObject.Destroy( go, 2.5f );
	}
	
	public void CreateHolyParticle()
	{
		_recovery = GameObject.Instantiate( recovery, privotCenter.position, privotCenter.rotation ) as GameObject;
		_recovery.transform.parent = privotCenter.transform;
		Destroy( _recovery, 2f );
	}
	
	public void CreateSmokeParticle()
	{
		var go = GameObject.Instantiate( smoke, privotFloor.position, privotFloor.rotation ) as GameObject;
		go.transform.parent = privotFloor.transform;
		Destroy( go, 1.5f );
	}
	
	// POWERSTART ----------------

	public void ActivatePowerStartParticle()
	{
		powerStartParticle.SetActive( true );

		// Positioned at privotRing but oriented by privotCenter's rotation.
		var go = GameObject.Instantiate( ringPowerStart, privotRing.position, privotCenter.rotation ) as GameObject;
		go.transform.parent = privotRing.transform;
		Destroy( go, 4f );
	}
	
	// NULLSTONE ----------------

	/// <summary>
	/// NullStone
	/// </summary>
	public void CreateNullStone()
	{
		// If the stone is already showing, nothing restarts, so repeated calls don't replay the
		// scale-in.
		if( nullStone.activeSelf )
		{
			return;
		}

		// Zeroed before activation so the stone never appears at full size before the scale tween
		// runs.
		nullStone.transform.localScale = Vector3.zero;
		UAV_ScaleNode.ScaleAction ( nullStone.transform, Vector3.zero, Vector3.one, .5f, 0f, UAV_Manager.CubicEaseOut, true );
		nullStone.SetActive( true );
	}

	public void DeactivateNullStone()
	{
		nullStone.SetActive( false );
	}

	/// <summary>
	/// NullStone DownFail.
	/// </summary>
	public void CreateNullStoneFail()
	{
		// Hides the stone before spawning the failure effect in its place at the center.
		nullStone.SetActive( false );
		var go = GameObject.Instantiate( nullStoneFail, privotCenter.position, privotCenter.rotation ) as GameObject;
		go.transform.parent = privotCenter.transform;
		Destroy( go, 1f );
	}

	public void DeactivatePowerStartParticle()
	{
		powerStartParticle.SetActive( false );
	}
}
