/*
 * Pops a combo number and spawns a particle burst. Display sets the label, destroys any previous
 * particle, spawns a new one at locator and restarts CoGarbage. CoGarbage shrinks tran to OFFSET
 * of its Awake scale, eases it back over DURATION seconds and then destroys the particle. CoFade,
 * through SetWidgetAlpha, fades every widget from opaque to clear over DURATION.
 */
using UnityEngine;
using System.Collections;

public class ComboLabelEffect : MonoBehaviour {

	//-------------------------------------------------------------------
	// static members

	private static readonly float DURATION = 2f;
	/// <summary>
	/// Starting scale fraction: an initScale of (1,1,1) begins the pop at (0.6,0.6,0.6).
	/// </summary>
	private static readonly float OFFSET = 0.6f;

	//-------------------------------------------------------------------
	// public

	// ranking
	public Transform tran;
	public GameObject particlePrefab;
	/// <summary>
	/// At most one spawned particle is tracked; Display and CoGarbage destroy it.
	/// </summary>
	GameObject cacheObj;
	public Transform locator;

	//-------------------------------------------------------------------
	// private

	private Vector3 initScale;
	public UILabel numberLabel;
	private float timepos;
	private float timepos2;
	private Color col;
	public UIWidget[] widgets;

	//-------------------------------------------------------------------
	// methods

	// Use this for initialization
	void Awake () {
		initScale = tran.localScale;
		timepos = 0f;
		col = Color.white;
	}

	public void Display( int num )
	{
		numberLabel.text = num.ToString( );
		if( cacheObj != null )
		{
			Destroy( cacheObj );
			cacheObj = null;
		}
		// Stopping before spawning keeps an older run from destroying the new particle or fighting
		// over the scale.
		StopCoroutine( "CoGarbage" );
		cacheObj = GameObject.Instantiate( particlePrefab, locator.position, Quaternion.identity ) as GameObject;
		StartCoroutine( "CoGarbage" );
	}

	IEnumerator CoFade()
	{
		timepos2 = 0f;
		SetWidgetAlpha( 1f );
		while( timepos2 < DURATION )
		{
			// Linear fade: at timepos2 = 0.5 the alpha is (2 - 0.5) / 2 = 0.75.
			SetWidgetAlpha( (DURATION-timepos2) / DURATION );
			timepos2 += Time.deltaTime;
			yield return null;
		}
		SetWidgetAlpha( 0f );
		for( int i=0; i<widgets.Length; ++i )
		{
			widgets[i].color = col;
		}
	}

	void SetWidgetAlpha( float a )
	{
		// col stays white, so each widget gets white with this alpha, which replaces any tint it
		// had.
		col.a = a;
		for( int i=0; i<widgets.Length; ++i )
		{
			widgets[i].color = col;
		}
	}

	IEnumerator CoGarbage()
	{
		tran.localScale = initScale * OFFSET;
		timepos = 0f;
		while( timepos < DURATION )
		{
			// Eases toward initScale each frame; the final assignment below snaps the last bit.
			tran.localScale = Vector3.Lerp( tran.localScale, initScale, Time.deltaTime * 10f );
			timepos += Time.deltaTime;
			yield return null;
		}
		
		tran.localScale = initScale;
		if( cacheObj != null )
		{
			Destroy( cacheObj );
			cacheObj = null;
		}
	}
}
