/*
 * Runs a boss health bar made of two widgets whose widths always sum to the total captured in
 * Awake, with an icon at the split. SetRatio divides that width between the bars and moves the
 * icon. Changing isShow restarts CoTransit, which eases the group toward y 0 or HIDE_Y.
 */
using UnityEngine;
using System.Collections;

public class G_BossGaugeBar : MonoBehaviour {

	//-------------------------------------------------------------------
	// static

	readonly float HIDE_Y = 200;

	//-------------------------------------------------------------------
	// public members

	// UI panels
	public UIWidget leftBar;
	public UIWidget rightBar;
	public Transform groupTran;
	public Transform iconTran;
	public UI2DSprite bossIcon;
	public Sprite[] sprites;

	//-------------------------------------------------------------------
	// privates

	int sumWidth;
	/// <summary>
	/// Backing field; the setter ignores repeated values, so the transition is not restarted.
	/// </summary>
	bool mIsShow;

	//-------------------------------------------------------------------
	// properties

	public bool isShow
	{
		set{
			if( mIsShow == value ){
				return;
			}
			mIsShow = value;
			// Stopping first ensures only one easing loop moves the group.
			StopCoroutine( "CoTransit" );
			StartCoroutine( "CoTransit" );
		}
		get{
			return mIsShow;
		}
	}

	//-------------------------------------------------------------------
	// methods

	IEnumerator CoTransit()
	{
		// The group stays active after hiding; it is only moved to HIDE_Y.
		groupTran.gameObject.SetActive( true );
		Vector3 pos = Vector3.up * (mIsShow? 0f: HIDE_Y);
		// Never ends by itself; it stops only when the next isShow change restarts it.
		while( true )
		{
			groupTran.localPosition = Vector3.Lerp( groupTran.localPosition, pos, 10f * Time.deltaTime );
			yield return null;
		}
	}

	//=====================================

	/// <summary>
	/// Sets the ratio.
	/// </summary>
	/// <param name="ratio">Ratio.</param>
	public void SetRatio( float ratio )
	{
		// With sumWidth 400 and ratio 0.25, backW is 100, rightBar gets 300 and the icon x is 100
		// - 200 = -100. The ratio is not clamped.
		int backW = Mathf.RoundToInt( sumWidth * ratio );
		leftBar.width = backW;
		rightBar.width = sumWidth - backW;

		Vector3 pos = iconTran.localPosition;
		pos.x = backW - sumWidth * 0.5f;
		iconTran.localPosition = pos;
	}

	public void SetBossIcon( int index )
	{
		// index must be within the sprites array.
		bossIcon.sprite2D = sprites[ index ];
	}

	//=====================================
	// UnityMethod

	void Awake()
	{
		sumWidth = leftBar.width;
		sumWidth += rightBar.width;
		mIsShow = false;
		groupTran.localPosition = Vector3.up * HIDE_Y;
		groupTran.gameObject.SetActive( false );
	}
}
