using UnityEngine;

/// <summary>
/// NGUI‚ÌƒeƒNƒXƒ`ƒƒ‚ðƒXƒNƒŠƒvƒg‚©‚ç‡”ÔÚ“® 
/// </summary>
public class WG_TextureOffseter : MonoBehaviour {

	//--------------------------------------------------
	// public members

	public bool isAutoMove;
	public Renderer _renderer;

	//--------------------------------------------------
	// private members
	
	private float mDisplacement;
	
	//--------------------------------------------------
	// parameters
	
	public float relativeSpeed = 0.3f;
	
	//--------------------------------------------------
	// methods

	/// <summary>
	/// ¬•ª‚ÌÚ“®‚ðŽü‹üƒTƒCƒNƒ‹‚©‚çƒR[ƒ‹”Ô.
	/// </summary>
	/// <param name="displacement">Œ»ÚŽŽŒÄ”ÔÚ“® </param>
	public void UpdateOffset( float displacement )
	{	
		_renderer.material.SetTextureOffset( "_MainTex", Vector2.right * (displacement * relativeSpeed) );
		mDisplacement = displacement;
	}
	

	void Start()
	{
		if( !isAutoMove )
		{
			this.enabled = false;
		}
	}

	void FixedUpdate()
	{
		UpdateOffset( mDisplacement + Time.fixedDeltaTime );
	}
}
