/*
 * Currency and item kinds with explicit codes: NONE is -1, the rest run 0 to 5.
 */
using UnityEngine;

public enum VCType
{
	NONE = -1,
	HSCORE = 0,
	SOFTCASH = 1,
	GIFTPOINT = 2,
	ITEM_00 = 3,
	ITEM_01 = 4,
	ITEM_02 = 5,
}
