/*
 * Holds the damage value, 10 by default, for a monster's sword.
 */
using UnityEngine;

public class MonsterSword : MonoBehaviour {
    public int damage = 10;
}
