/*
 * Animates a brick being hit. Start caches the action object's renderers and animator. Perform
 * picks a clip and texture by hit index, then spawns a hit particle and a wall piece. Reset swaps
 * back to the idle object with the first texture. Only index 7 and up swaps the idle object for
 * the action object, so lower indices play on whatever an earlier call left active.
 */
using UnityEngine;


public class OBS_Brick : AnimPerformer
{
	public GameObject logIdle;
	public GameObject logAction;
	public Texture2D[] hitBrick;

	public GameObject privotwall;
	public GameObject wall;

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
		// Odd indices from 7 down to 1 set textures 1 to 4, and even indices keep the last one.
		// For example, 7 plays BrickHit1 with texture 1, and 6 plays BrickHit2 still on texture 1.
		// Negative indices do nothing.
		if (actionIndex >= 7)
		{
			logIdle.SetActive(false);
			logAction.SetActive (true);
			SetTexture2D (hitBrick [1]);
			animator.Play("BrickHit1");
			CreatePaticleHit ();
			CreateWall ();
		}
		else if (actionIndex >= 6)
		{
			animator.Play("BrickHit2");
			CreatePaticleHit ();
			CreateWall ();
		}
		else if (actionIndex >= 5)
		{
			SetTexture2D (hitBrick [2]);
			animator.Play("BrickHit3");
			CreatePaticleHit ();
			CreateWall ();
		}
		else if (actionIndex >= 4)
		{
			animator.Play("BrickHit4");
			CreatePaticleHit ();
			CreateWall ();
		}
		else if (actionIndex >= 3)
		{
			SetTexture2D (hitBrick [3]);
			animator.Play("BrickHit5");
			CreatePaticleHit ();
			CreateWall ();
		}
		else if (actionIndex >= 2)
		{
			animator.Play("BrickHit6");
			CreatePaticleHit ();
			CreateWall ();
		}
		else if (actionIndex >= 1)
		{
			SetTexture2D(hitBrick[4]);
			animator.Play("BrickHit7");
			CreatePaticleHit ();
			CreateWall ();
		}
		else if (actionIndex >= 0) 
		{
            CreatePaticleHit();
            CreateWall ();
			animator.Play("BrickFail");
		}
	}
	#region more logs

	public void SetTexture2D(Texture2D hitBrick)
	{
		for (int i = 0; i < renderers.Length; i++)
		{
			// Reading material gives each renderer its own material instance, so the change stays
			// on this brick.
			renderers[i].material.mainTexture = hitBrick;
		}
	}

	public void CreatePaticleHit()
	{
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

	public void CreateWall()
	{
        var wallPiece = Instantiate (wall, privotwall.transform.position, privotwall.transform.rotation) as GameObject;
        wallPiece.transform.parent = privotwall.transform;
        Destroy (wallPiece, 2f);
	}

	#endregion
	public override void Reset ()
	{
		// renderers stays null until Start runs, so a Reset before that skips the texture step.
		if (renderers != null) {
			SetTexture2D (hitBrick [0]);
		}
		logIdle.SetActive (true);
		logAction.SetActive (false);
	}
}
