/*
 * Six integer counters kept in a lazily created singleton and mirrored to PlayerPrefs; the
 * constructor loads saved values, and every change clamps at zero and rewrites all six keys.
 */
using UnityEngine;
using System.Collections.Generic;

public class VirtualCurrency  {
	private const int MAX_TYPE = 6;

	private static VirtualCurrency _instance;
	private List<int> currencyList;

	public VirtualCurrency() {
		currencyList = new List<int>();
		for(int i=0; i<MAX_TYPE; i++) {
			currencyList.Add(0);
		}

		LoadFromPlayerPref();
	}

	public static VirtualCurrency instance {
		get {
			if(_instance == null) {
				_instance = new VirtualCurrency();
			}
			return _instance;
		}
	}
	
	public int GetCurrency(int index) {
		return currencyList[index];
	}
	
	public void SetCurrency(int index, int amount) {
		currencyList[index] = amount;
		if(currencyList[index] < 0) {
			currencyList[index] = 0;
		}
		SaveToPlayerPref();
	}
	
	public void IncreaseCurrency(int index, int amount) {
		// A negative amount can lower the counter, but it stops at zero.
		currencyList[index] += amount;
		if(currencyList[index] < 0) {
			currencyList[index] = 0;
		}
		SaveToPlayerPref();
	}
	
	public void DecreaseCurrency(int index, int amount) {
		currencyList[index] -= amount;
		if(currencyList[index] < 0) {
			currencyList[index] = 0;
		}
		SaveToPlayerPref();
	}
	
	public void SaveToPlayerPref() {
		for(int i=0; i<currencyList.Count; i++) {
			// Keys pad the index to two digits, e.g. slot 3 is "vcurrency03".
			PlayerPrefs.SetInt("vcurrency"+i.ToString("d2"), currencyList[i]);
		}
	}
	
	public void LoadFromPlayerPref() {
		for(int i=0; i<currencyList.Count; i++) {
			// Missing keys read as 0.
			currencyList[i] = PlayerPrefs.GetInt("vcurrency"+i.ToString("d2"), 0);
		}
	}
}
