/*
 * Drives a combo label with UAV tweens and a motion manager. DisplayStack slides the label in from
 * cachePos + relativeHidePos with a bounce when num is nonzero, or slides it out and then
 * deactivates it when num is 0. DisplayCombo and DisplayBreak set the text and color, queue a
 * four-state squash-and-stretch on motionManager and start an alpha fade that deactivates the
 * object when it ends. Each tween method stops the previous tween of its kind before starting a
 * new one; Awake records the shown position and hides the object.
 */
using UnityEngine;


public class ComboLabelEffect2 : MonoBehaviour {

	//-------------------------------------------------------------------
	// public members

	public Transform tran;
	public UIWidget widget;
	public UILabel label;
	/// <summary>
	/// Offset from the shown position to the hidden one; left at zero, the slides do not move the
	/// label.
	/// </summary>
	public Vector3 relativeHidePos = Vector3.zero;

	/// <summary>
	/// Shown local position captured in Awake; every slide is relative to it.
	/// </summary>
	private Vector3 cachePos;
	private UAV_AlphaNode uavAlpha;
	private UAV_MovementNode uavMovement;
	public Jalratra_JuicyMotionManager motionManager;
	//-------------------------------------------------------------------
	// methods

	public void DisplayStack( int num )
	{
		// Only 0 hides; any other value, negative included, shows "X{num}".
		if( num == 0 )
		{
			DoMoveHide();
		}
		else
		{
			label.text = string.Format("X{0}", num);
			DoMoveShow();
		}
	}
	/// <summary>
	/// Displays the break.
	/// </summary>
	public void DisplayBreak()
	{
		label.text = "Break!!!";
		// With Unity's yellow at (1, 0.92, 0.016, 1), this mixes to about (1, 0.23, 0, 1), an
		// orange.
		label.color = Color.red * 0.75f + Color.yellow * 0.25f;
		AddScaleUpExactgerateTask( tran );
		DoFading();
	}

	public void DisplayCombo( int num )
	{
		label.text = num.ToString();
		label.color = Color.white;
		AddScaleUpExactgerateTask( tran );
		DoFading();
	}

	/// <summary>
	/// Four states at one position, scaling wide and flat (1.5, 0, 1), then (1.2, 0.8, 1), tall
	/// (0.8, 1.5, 1) and back to (1, 1, 1), with last values 0, 0.05, 0.075 and 0.12.
	/// </summary>
	JuicyMotionManager.TranState[] GetTranStatesScaleUpExactgerate( Transform _tran )
	{
		int i=0;
		JuicyMotionManager.TranState[] tranStates = new JuicyMotionManager.TranState[4];
		
		Vector3 pos = _tran.localPosition;
		
		tranStates[i++] = new JuicyMotionManager.TranState( pos, new Vector3( 1.5f, 0, 1f ),  Vector3.zero, 0 );
		tranStates[i++] = new JuicyMotionManager.TranState( pos, new Vector3( 1.2f, 0.8f, 1),  Vector3.zero, 0.05f );
		tranStates[i++] = new JuicyMotionManager.TranState( pos, new Vector3( 0.8f, 1.5f, 1f ),  Vector3.zero, 0.075f );
		tranStates[i++] = new JuicyMotionManager.TranState( pos, new Vector3( 1f, 1f, 1f ),  Vector3.zero, 0.12f );
		
		return tranStates;
	}
	
	void AddScaleUpExactgerateTask( Transform _tran )
	{
		var task = new JuicyMotionManager.Task( _tran );
		task.states = GetTranStatesScaleUpExactgerate( _tran );
		motionManager.AddTask( task );
	}

	void DoMoveShow()
	{
		tran.gameObject.SetActive( true );
		if( uavMovement != null )
		{
			uavMovement.Stop();
		}
		// Always starts from the hidden spot, so a repeated stack replays the full bounce even if
		// the label is already shown.
		uavMovement = UAV_MovementNode.MoveAction( tran, cachePos + relativeHidePos, cachePos, 0.5f, 0, UAV_Manager.BounceEaseOut, true );
	}

	void DoMoveHide()
	{
		if( uavMovement != null )
		{
			uavMovement.Stop();
		}
		// Starts from the current position, so interrupting a show does not make the label jump.
		uavMovement = UAV_MovementNode.MoveAction( tran, tran.localPosition, cachePos + relativeHidePos, 0.5f, 0, UAV_Manager.CubicEaseOut,
			true, null, ()=>
			{
				tran.gameObject.SetActive( false );
			});
	}

	void DoFading()
	{
		tran.gameObject.SetActive( true );
		if( uavAlpha != null )
		{
			uavAlpha.Stop();
		}
		// Fades the widget from 1 to 0; the completion callback hides the object.
		uavAlpha = UAV_AlphaNode.AlphaAction( widget, 1f, 0f, 1f, 0.5f, true, null, ()=>
		{
			tran.gameObject.SetActive( false );
		});
	}

	void Awake()
	{
		// Captured before hiding, while the transform still holds its scene position.
		cachePos = tran.localPosition;
		tran.gameObject.SetActive( false );
	}

	void OOnGUI()
	{
		if( GUILayout.Button("Test") )
		{
			DisplayCombo( Random.Range( 0, 999 ) );
		}
	}
}
