using UnityEngine;

/// <summary>
/// Scrolls a renderer's main texture sideways by a displacement; with isAutoMove it moves on by
/// itself every fixed step.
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
	/// Sets the texture offset for a displacement.
	/// </summary>
	/// <param name="displacement">The distance moved so far.</param>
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
