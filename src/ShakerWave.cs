/*
 * Produces a random shake that fades out. Shake restarts two sampling coroutines that write X and
 * Y offsets into a shared array. A third coroutine applies those offsets each frame to every
 * target's local position, scaled per target, and zeroes the targets when the duration ends. Slot
 * 2 of the array is never written, so the Z offset stays zero.
 */
using UnityEngine;
using System.Collections;
public class ShakerWave : MonoBehaviour {
	public static ShakerWave controller;
	void Awake(){ controller = this; }
	public Transform[] targetTrans;
	public float[] unityAmplitude;
	public float duration = 1f;
	public int frequency = 60;
	/// <summary>
	/// Shared between the sampling coroutines and UpdateTargetPos, indexed 0 for X, 1 for Y and 2
	/// for Z.
	/// </summary>
	private float[] _values = new float[3];

	IEnumerator CoShake(int index){
		// One random sample per frequency tick, each between -1 and 1; for example, duration 1 and
		// frequency 60 give 60 samples.
		float[] samples = new float[Mathf.RoundToInt(duration * frequency)];
		for(int a = 0; a < samples.Length; a++){
			samples[a] = Random.Range(0f, 2f) - 1f;
		}
		float timePos = 0f;
		while(timePos < duration){
			_values[index] = Amplitude(timePos, samples);
			timePos += Time.deltaTime;
			yield return null;
		}
	}
	float Amplitude(float t, float[] samples){
		float timeUnit = (t * frequency);

		int btm = Mathf.FloorToInt(timeUnit);
		int top = btm + 1;
		float decay = ShakeDecay(t);

		// Interpolates linearly between neighbouring samples, then scales by a linear decay; at t
		// 0.5 with duration 1 the value is halved, and a sample index past the end reads as 0.
		return (Noise(btm, samples) + (timeUnit - btm) * (Noise(top, samples) - Noise(btm, samples))) * decay;
	}
	float Noise(int _value, float[] samples){
		if(_value >= samples.Length)
			return 0;
		return samples[_value];
	}
	float ShakeDecay(float t){
		return  t < duration ? (duration - t) / duration : 0;
	}
	IEnumerator UpdateTargetPos(){
		float timePos = 0f;
		while(timePos < duration){
			for(int a = 0; a < targetTrans.Length; a++){
				// unityAmplitude needs at least as many entries as targetTrans.
				targetTrans[a].localPosition = (Vector3.right * _values[0] + Vector3.up * _values[1] + Vector3.forward * _values[2]) * (unityAmplitude[a]);
			}
			timePos +=  Time.deltaTime;
			yield return null;
		}
		yield return null;
		for(int a = 0; a < targetTrans.Length; a++){
			targetTrans[a].localPosition = Vector3.zero;
		}
	}

	public void Shake(){
		// Stopping first makes a repeated Shake restart at full strength instead of stacking
		// coroutines that write to the same slots.
		StopAllCoroutines();
		StartCoroutine(CoShake(0));
		StartCoroutine(CoShake(1));
		StartCoroutine(UpdateTargetPos());
	}
}
