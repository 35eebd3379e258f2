/*
 * Animates an integer from zero up to a target, calling a per-step delegate on a fixed time step
 * and then reporting the exact target and calling a finish delegate. RunNumber gets the instance
 * for a GameObject, and DoRunNumber stops the animation that instance is running, then stores the
 * duration, step and delegates in fields and starts AnimateNumber, which reads them on every step,
 * so a later call on the same GameObject replaces the earlier animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NumberRunner : BonMonoSinglaton <NumberRunner> {
	


	public static bool isIgnoreTimeScale = false;
	public delegate void IterationNumberDelegate(int amount);
	public IterationNumberDelegate iterationNumberDelegate;

	public delegate void FinishDelegate();
	public FinishDelegate finishDelegate;

	float duration = 1.5f; // The duration of the animation(in seconds)
	float iterationTime = 0.05f; // The amount of time between iteration(in seconds)
	
	public static void RunNumber(GameObject go, int amount, IterationNumberDelegate _iterationNumberDelegate, FinishDelegate _finishDelegate, float _duration = 1.0f, float _iterationTime = 0.05f){
		NumberRunner runner = NumberRunner.GetInstance(go);
		runner.DoRunNumber(amount, _iterationNumberDelegate, _finishDelegate, _duration, _iterationTime);
	}



	void DoRunNumber(int amount, IterationNumberDelegate _iterationNumberDelegate, FinishDelegate _finishDelegate, float _duration = 1.0f, float _iterationTime = 0.05f){
		duration = _duration;
		iterationTime = _iterationTime;
		iterationNumberDelegate = _iterationNumberDelegate;
		finishDelegate = _finishDelegate;
		StopAllCoroutines();
		StartCoroutine(AnimateNumber(amount));
	}
//	here we perform the animation
	IEnumerator AnimateNumber(int amount){
		float timePos = 0;
		
		int loopCount = (int)(duration/iterationTime);
		
		int count = 0;
		
		// Integer division drops the remainder: amount 100, duration 1.5 and step 0.5 give 3 loops
		// of 33, reporting 33, 66 and 99, and the call after the loop then reports 100.
		int amountPerLoop = loopCount > 0 ? amount/loopCount : amount;
		
		int current = 0;
		while(count < loopCount){
			timePos += isIgnoreTimeScale?JalratraIgnoreTimeScale.Shared.realTimeDelta:Time.deltaTime;
			if(timePos >= iterationTime){
				// Subtracting instead of zeroing carries leftover time into the next step, and at
				// most one step fires per frame.
				timePos -= iterationTime;

				count++;
				
				current += amountPerLoop;
				
				if(iterationNumberDelegate != null){
					iterationNumberDelegate(current);
				}
			}

			yield return null;
  		}
		
		current = amount;
		if(iterationNumberDelegate != null){
			iterationNumberDelegate(current);
		}
		
		if(finishDelegate != null){
			finishDelegate();
		}


		// Removes this component once the finish delegate has run.
		DestroyImmediate(this);
 	}
}
