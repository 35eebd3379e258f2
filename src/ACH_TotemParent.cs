/*
 * Marks a totem, under the object tagged "Totem" that a monster's sensor meets: a fire totem
 * burns the monsters that reach it and an ice totem freezes them.
 */
using UnityEngine;

public class ACH_TotemParent : MonoBehaviour
{
	public enum TotemType { FIRE, ICE }

	public TotemType _type;
}
