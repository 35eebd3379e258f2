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

	private Renderer[] tt;
	private Animator animator;

	void Start()
	{
		tt = logAction.GetComponentsInChildren <Renderer>(true);
		animator = logAction.GetComponent<Animator>();
	}

	public override void Perform (int actionIndex)
	{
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
		for (int i = 0; i < tt.Length; i++)
		{
			tt[i].material.mainTexture = hitBrick;
		}
	}

	public void CreatePaticleHit()
	{
        var tmp = Instantiate(paticleHit, privotHit.transform.position, privotHit.transform.rotation) as GameObject;
        tmp.transform.parent = privotHit.transform;
        Destroy (tmp, 0.5f);
	}

	public void CreatePaticleHitBerserk()
	{
		var tmp = Instantiate(paticHitBerserk, privotHit.transform.position, logIdle.transform.rotation) as GameObject;
        tmp.transform.parent = privotHit.transform;
        Destroy (tmp, 0.5f);
	}

	public void CreateWall()
	{
        var tmp = Instantiate (wall, privotwall.transform.position, privotwall.transform.rotation) as GameObject;
        tmp.transform.parent = privotwall.transform;
        Destroy (tmp, 2f);
	}

	#endregion
	public override void Reset ()
	{
		if (tt != null) {
			SetTexture2D (hitBrick [0]);
		}
		logIdle.SetActive (true);
		logAction.SetActive (false);
	}
}
