/*
 * Animates a log being hit. Start caches the action object's renderers and animator. Perform
 * chooses a texture and clip by hit index, then spawns a hit particle and a wood piece. Reset goes
 * back to the idle object with texture 0.
 */
using UnityEngine;


public class OBS_Log : AnimPerformer
{
	public GameObject logIdle;
	public GameObject logAction;
	public Texture2D[] hitlog;

	public GameObject privotwood;
	public GameObject wood;

	public GameObject privotHit;
	public GameObject paticleHit;

	public GameObject paticHitBerserk;

	private Renderer[] renderers;
	private Animator animator;

	void Start()
	{
		renderers = logAction.GetComponentsInChildren <Renderer>(true);
		animator = logAction.GetComponent<Animator>();
	}

	public override void Perform (int actionIndex)
	{
		// Only index 3 or more swaps the idle object for the action object. Indices 3, 2 and 1 use
		// hitlog 1, 2 and 3 with HitLog1 to HitLog3, and index 0 uses hitlog 4 with HitFail.
		// Negative indices do nothing.
		if (actionIndex >= 3)
		{
			logIdle.SetActive(false);
			logAction.SetActive (true);
			SetTexture2D (hitlog [1]);
			animator.Play("HitLog1");
			CreatePaticleHit ();
			CreateWood ();
		}
		else if (actionIndex >= 2)
		{
			SetTexture2D (hitlog [2]);
			animator.Play("HitLog2");
			CreatePaticleHit ();
			CreateWood ();
		}
		else if (actionIndex >= 1)
		{
			SetTexture2D (hitlog [3]);
			animator.Play("HitLog3");
			CreatePaticleHit ();
			CreateWood ();
		}
		else if (actionIndex >= 0)
		{
			CreatePaticleHit ();
			CreateWood ();
			SetTexture2D (hitlog [4]);
			animator.Play("HitFail");
		}
	}

	#region more logs

	public void SetTexture2D(Texture2D hitlog)
	{
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].material.mainTexture = hitlog;
		}
	}

	public void CreatePaticleHit()
	{
	    // The particle is parented to the hit pivot so it follows it, and it is destroyed after
	    // half a second.
	    var particle = Instantiate(paticleHit, privotHit.transform.position, privotHit.transform.rotation) as GameObject;
        particle.transform.parent = privotHit.transform;
        Destroy (particle, 0.5f);
	}

	public void CreatePaticleHitBerserk()
	{
		var particle = Instantiate(paticHitBerserk, privotHit.transform.position, logIdle.transform.rotation) as GameObject;
        particle.transform.parent = privotHit.transform;
        Destroy (particle, 0.5f);
	}

	public void CreateWood()
	{
		var woodPiece = Instantiate (wood, privotwood.transform.position, privotwood.transform.rotation) as GameObject;
        woodPiece.transform.parent = privotwood.transform;
        Destroy (woodPiece, 2f);
	}

	#endregion

	public override void Reset ()
	{
		// Start fills renderers, so a Reset before Start skips the texture reset.
		if (renderers != null) {
			SetTexture2D (hitlog [0]);
		}
		logIdle.SetActive (true);
		logAction.SetActive (false);
	}
}
