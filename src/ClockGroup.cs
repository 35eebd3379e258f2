/*
 * Collects TimerObj instances so they can all be stopped in one call, which leaves the group
 * empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClockGroup{
	
	List <TimerObj> clockList = new List<TimerObj>();
	
	public void AddClock(TimerObj clock){
		clockList.Add(clock);
	}
	
	public List <TimerObj> GetClockList(){
		return clockList;
	}
	
	public void StopAllClock(){
		for(int i=0; i<clockList.Count; i++){

			// Null entries are skipped rather than stopped.
			if(clockList[i] == null)continue;

			clockList[i].StopTimer();
		}
		
		clockList.Clear();
		
	}
}
