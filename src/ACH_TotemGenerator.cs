/*
 * Places the totems and spells that totem missiles carry: totemDNAs holds one prefab per magic ID,
 * and Generate puts a copy of it where a missile landed.
 */
using UnityEngine;

public class ACH_TotemGenerator : MonoBehaviour
{
	public static ACH_TotemGenerator Instance;

	public GameObject[] totemDNAs;

	private void Awake()
	{
		Instance = this;
	}

	public GameObject Generate(int id, Vector3 pos)
	{
		return Instantiate(totemDNAs[id], pos, Quaternion.identity) as GameObject;
	}
}
