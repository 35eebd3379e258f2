/*
 * Throws a monster model. Play resets it and starts a coroutine that waits, spawns an explosion,
 * then moves monTran along a jump with gravity, random spin and backward drift until the duration
 * ends. It then calls the callback once. Reset also resets the attached AnimPerformer, and other
 * methods spawn particles or forward actions to it.
 */
using UnityEngine;
using System.Collections;

public class SpinAnimation : MonoBehaviour {

	public delegate void CallbackDelegate();
	const float ROTATE_MAGNITUDE = 600; 
	const float BOUNCE_MAGNITUDE = 40;
	/// <summary>
	/// Replaced by each Play call, whose default is 1 second.
	/// </summary>
	float DURATION = 2f;
	float gravity = -80;
	float jumpPower = 25;

	public Transform monTran;
	public GameObject explosiveParticle;
	public GameObject[] particles;
	float timePos;
	float delay;
	float vY = 0;
	Vector3 rotSpeed = Vector3.zero; 
	CallbackDelegate finishAnimCallback;
	public AnimPerformer animPerformer;

	public Transform[] locators;

	public void Reset()
	{
		ResetValue();
		if (animPerformer != null)
		{
			animPerformer.Reset();
		}
	}

	private void ResetValue()
	{
		monTran.localPosition = Vector3.zero;
		monTran.localRotation = Quaternion.identity;
		// Stops a running throw so a new Play or Explode starts from rest.
		StopAllCoroutines();
		finishAnimCallback = null;
	}

	public void Play(CallbackDelegate callback = null, float _duration = 1f, float _delay = 0f)
	{
		ResetValue();
		DURATION = _duration;
		delay = _delay;
		finishAnimCallback = callback;
		StartCoroutine("CoDestroyMonster");
	}

	public void PerformCustomAnim(int actionIndex)
	{
		if (animPerformer != null)
		{
			animPerformer.Perform(actionIndex);
		}
	}

	public void SnapTranToLocator(Transform tran, int locatorIndex)
	{
		tran.position = locators[locatorIndex].position;
	}

	public void SpawnParticle(int index, Vector3 offset)
	{		
		var particle = Instantiate(particles[index], transform.position + offset, Quaternion.identity) as GameObject;
        // Spawned particles are parented under TempObjectHolder.shareInstance rather than this
        // object, and removed after 1 second.
        particle.transform.parent = TempObjectHolder.shareInstance;
        Destroy(particle, 1);
	}

	public void Explode()
	{
		ResetValue();
		var particle = Instantiate(explosiveParticle, transform.position, Quaternion.identity) as GameObject;
        particle.transform.parent = TempObjectHolder.shareInstance;
        Destroy(particle, 1);
	}

	private IEnumerator CoDestroyMonster()
	{
		yield return new WaitForSeconds(delay);

		if (explosiveParticle != null)
		{
			var particle = Instantiate(explosiveParticle, transform.position, Quaternion.identity) as GameObject;
            particle.transform.parent = TempObjectHolder.shareInstance;
            Destroy(particle, 1);
		}
		
		//Do dying animation
		timePos = 0;
		vY = jumpPower;
		// Each axis spins at a random rate from -300 up to 300 degrees per second.
		rotSpeed.x = (Random.Range(0, ROTATE_MAGNITUDE) - ROTATE_MAGNITUDE / 2);
		rotSpeed.y = (Random.Range(0, ROTATE_MAGNITUDE) - ROTATE_MAGNITUDE / 2);
		rotSpeed.z = (Random.Range(0, ROTATE_MAGNITUDE) - ROTATE_MAGNITUDE / 2);
		Vector3 dropSpeed = Vector3.zero;
		dropSpeed.z = -7.5f;

		while (timePos < DURATION)
		{
			// Starting at 25 upward with -80 gravity, the rise stops after about 0.31 seconds near
			// 3.9 units up, while z drifts back 7.5 units per second.
			vY += gravity * Time.deltaTime;
			monTran.localPosition += ((Vector3.up * vY) + dropSpeed) * Time.deltaTime;
			monTran.Rotate(rotSpeed * Time.deltaTime);
			timePos += Time.deltaTime;
			yield return null;
		}

		if (finishAnimCallback != null)
		{
			finishAnimCallback();
			finishAnimCallback = null;
		}
	}
}
