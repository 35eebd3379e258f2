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

	private Renderer[] tt;
	private Animator animator;

	void Start()
	{
		tt = logAction.GetComponentsInChildren <Renderer>(true);
		animator = logAction.GetComponent<Animator>();
	}

	public override void Perform (int actionIndex)
	{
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
		for (int i = 0; i < tt.Length; i++)
		{
			tt[i].material.mainTexture = hitlog;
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

	public void CreateWood()
	{
		var tmp = Instantiate (wood, privotwood.transform.position, privotwood.transform.rotation) as GameObject;
        tmp.transform.parent = privotwood.transform;
        Destroy (tmp, 2f);
	}

	#endregion

	public override void Reset ()
	{
		if (tt != null) {
			SetTexture2D (hitlog [0]);
		}
		logIdle.SetActive (true);
		logAction.SetActive (false);
	}
}
