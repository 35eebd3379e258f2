/*
 * Decides what a monster does when its trigger meets another collider. A non-Totem collider
 * destroys both objects and scores a point. A Totem whose ACH_TotemParent is FIRE destroys only
 * the monster and scores, and an ICE one freezes it. Freezing swaps the material and stops the
 * animator, and ACH_MonsterSpawner stops moving frozen monsters.
 */
using UnityEngine;

public class ACH_MonsterSensor : MonoBehaviour 
{
	private bool mIsFrost = false;
	
	public Renderer mRenderer;
	public Animator mAnimator;
	public Material[] mats;
	
	public GameObject explosivePrefab;
	public AudioClip explosionClip;
	
	public bool isFrost
	{
		get{return mIsFrost;}
		set
		{
			mIsFrost = value;
			
			// mats needs at least two entries: 0 is the normal material and 1 the frozen one.
			mRenderer.material = mats[mIsFrost? 1 : 0];
			mAnimator.enabled = !mIsFrost;
		}
	}
	
	private void CreateParticle(Vector3 pos)
	{
		GameObject particle = Instantiate(explosivePrefab, pos, Quaternion.identity) as GameObject;
		
		Destroy(particle, 3);
	}
	
	private void OnTriggerEnter(Collider other)
	{
		if(!other.CompareTag("Totem"))
		{
			Destroy(gameObject);
			Destroy(other.gameObject);
			
			CreateParticle(other.transform.position);
			AudioSource.PlayClipAtPoint(explosionClip, Vector3.zero);
			
			ACH_SimpleBow.Instance.AddScore();
		}
		else
		{
			ACH_TotemParent totem = other.transform.GetComponentInChildren<ACH_TotemParent>();
			
			// A Totem with no ACH_TotemParent in its hierarchy, or of any other type, leaves the
			// monster untouched.
			if(totem == null)
				return;
			else if(totem._type == ACH_TotemParent.TotemType.FIRE)
			{
				Destroy(gameObject);
				
				CreateParticle(other.transform.position);
				AudioSource.PlayClipAtPoint(explosionClip, Vector3.zero);
				
				ACH_SimpleBow.Instance.AddScore();
			}
			else if(totem._type == ACH_TotemParent.TotemType.ICE)
			{
				isFrost = true;
			}
		}

	}
}
