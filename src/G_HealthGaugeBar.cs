/*
 * Runs a health gauge with a front bar for the current value, a back bar that trails it downward
 * and a third bar for the rest of the width, all sized by x scale. SetPercent clamps the target;
 * each Update eases every widget's scale toward virScales. While front and back differ by more
 * than THRESHOLD, Update snaps back up to front or drains it toward front, then recomputes
 * virScales. Show and Hide slide the group to locators[1] or locators[0].
 */
using UnityEngine;

public class G_HealthGaugeBar : MonoBehaviour {

	//-------------------------------------------------------------------
	// static members

	private static readonly float THRESHOLD = 0.01f;

	//-------------------------------------------------------------------
	// public members

	public UIWidget[] widgets;
	public float frontValue;
	public float backValue;
	public float widthPixel = 600f;
	public float speed = 0.1f;
	public float maxSpeed = 0.5f;
	public Transform group;
	public Transform[] locators;

	UAV_Node cacheNode;

	//-------------------------------------------------------------------
	// privates

	// spring
	UnityEngine.Vector3[] virScales;

	//-------------------------------------------------------------------
	// methods

	public void Show()
	{
		if( cacheNode != null )
		{
			cacheNode.Stop();
		}

		group.gameObject.SetActive( true );
		
		cacheNode =
			UAV_MovementNode.MoveAction ( group, group.localPosition, locators[ 1 ].localPosition, 1f, 0f, UAV_Manager.CubicEaseOut, true );
	}

	public void Hide()
	{
		if( cacheNode != null )
		{
			cacheNode.Stop();
		}
		
		cacheNode =
			UAV_MovementNode.MoveAction ( group, group.localPosition, locators[ 0 ].localPosition, 1f, 0f, UAV_Manager.CubicEaseOut,
			                             true, null, ()=>
			                             {
				group.gameObject.SetActive( false );
			});
	}

	public void SetPercent( float _value )
	{
		frontValue = Mathf.Clamp01(_value);
	}

	public void Reset()
	{
		frontValue = 0f;
		backValue = 0f;
		SetScale( 0, 0f );
		SetScale( 1, 0f );
		// At reset the third bar is full width, since it covers widthPixel minus the front part.
		SetScale( 2, widthPixel );
	}

	void SetScale( int index, float scale )
	{
		// x is scale * 0.25 with y and z at 1: widthPixel 600 and front 0.5 give x = 300 * 0.25 =
		// 75.
		virScales[index] = (Vector3.up + Vector3.forward) + Vector3.right * scale * 0.25f;
	}

	void UpdateGauge()
	{
		SetScale( 0, frontValue * widthPixel );
		SetScale( 1, backValue * widthPixel );
		SetScale( 2, widthPixel - frontValue * widthPixel );
	}

	void Awake()
	{
		// These scales only size the array; Reset overwrites all three right after.
		virScales = new Vector3[]
		{
			widgets[0].transform.localScale,
			widgets[1].transform.localScale,
			widgets[2].transform.localScale,
		};

		Reset();
	}

	void LerpVirValue()
	{
		for( int i=0; i<widgets.Length; ++i )
		{
			widgets[i].transform.localScale = Vector3.Lerp( widgets[i].transform.localScale, virScales[i], Time.deltaTime * 3f );
		}
	}

	void Update()
	{
		LerpVirValue();

		// Within 0.01 nothing changes, so back can rest up to 0.01 above front.
		if( Mathf.Abs(frontValue - backValue) > THRESHOLD )
		{
			if( frontValue > backValue )
			{
				// Rises snap at once; only falls are animated.
				backValue = frontValue;
			}
			else
			{
				// Drain rate is speed / gap, capped at maxSpeed: a gap of 0.5 drains at 0.1 / 0.5
				// = 0.2 per second, and a gap of 0.1 gives 1.0, capped to 0.5.
				backValue -= Mathf.Clamp(speed * ( 1 / (backValue - frontValue) ), 0f, maxSpeed ) * Time.deltaTime;
			}

			UpdateGauge();
		}
	}
}
