/*
 * Picks a weighted random index. LoadOrder turns a list of chances into running totals.
 * GetRandomIndex rolls a number up to the total and returns the first slot whose total is above
 * the roll. Start loads orderArray[0].
 */
using UnityEngine;
using System.Collections.Generic;
public class PossibilityManager : MonoBehaviour {

	public static PossibilityManager Instance;
	public PossibilityOrder[] orderArray;
	private List<float> chanceList;
	private float sumChance;

	public void LoadOrder(float[] chanceArray)
	{
		chanceList.Clear();
		sumChance = 0;

		for (int i = 0; i < chanceArray.Length; i++)
		{
			sumChance += chanceArray[i];
			// Example: chances 1, 2, 1 give totals 1, 3, 4, so a roll of 2.5 picks index 1, which
			// has a chance of 2 in 4.
			chanceList.Add(sumChance);
		}
	}

	public void LoadOrder(int index)
	{
		float[] curChanceArray = orderArray[index].chanceArray;
		chanceList.Clear();
		sumChance = 0;
		
		for (int i = 0; i < curChanceArray.Length; i++)
		{
			sumChance += curChanceArray[i];
			chanceList.Add(sumChance);
		}
	}

	private void Initialize()
	{
		chanceList = new List<float>();
		sumChance = 0;
	}

	public int GetRandomIndex()
	{
		float randomValue = Random.Range(0, sumChance);
		for (int i = 0; i < chanceList.Count; i++)
		{
			if (randomValue < chanceList[i])
			{
				return i;
			}
		}
		// Reached when the list is empty or the roll is not below the last total.
		return -1;
	}

	void Awake()
	{
		Instance = this;
		Initialize();
	}

	void Start()
	{
		LoadOrder(0);
	}

	void OOnGUI()
	{
		if (GUILayout.Button("Rand"))
		{
			Debug.Log(((KnightGameplay00.ObstacleType)(GetRandomIndex() + 1)).ToString());
		}

		if (GUILayout.Button("Test"))
		{
			float[] countList = new float[chanceList.Count];
			for (int i = 0; i < 10000; i++)
			{
				countList[GetRandomIndex()]++;
			}

			for (int i = 0; i < countList.Length; i++)
			{
				Debug.Log("" + i + " " + countList[i]);
			}
		}
	}

}
