/*
 * One-shot timers in game time. LazyTimer calls the callback once after the given seconds (scaled
 * time, like WaitForSeconds, so a paused game holds its timers) and returns a TimerObj whose
 * StopTimer cancels it. The timers run as coroutines on a GameObject made on first use, as
 * TempObjectHolder does.
 */
using UnityEngine;
using System.Collections;

public class TimerAlarm : MonoBehaviour {
	public delegate void TimerCallback();

	private static TimerAlarm mShareInstance;

	public static TimerObj LazyTimer(float seconds, TimerCallback callback){
		if(mShareInstance == null){
			mShareInstance = new GameObject("Timer_Alarm").AddComponent<TimerAlarm>();
		}
		TimerObj timer = new TimerObj();
		mShareInstance.StartCoroutine(CoTimer(seconds, callback, timer));
		return timer;
	}

	static IEnumerator CoTimer(float seconds, TimerCallback callback, TimerObj timer){
		yield return new WaitForSeconds(seconds);
		if(!timer.isStopped){
			callback();
		}
	}
}

public class TimerObj {
	public bool isStopped;

	public void StopTimer(){
		isStopped = true;
	}
}
