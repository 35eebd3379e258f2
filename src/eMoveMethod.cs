/*
 * Movement paths: back and forth on one axis, or circles in one plane in either direction.
 */
using UnityEngine;

public enum eMoveMethod
{
	LeftRight = 0,
	UpDown,
	CircularXY_Clockwise,
	CircularXY_CounterClockwise,
	CircularXZ_Clockwise,
	CircularXZ_CounterClockwise,
	CircularYZ_Clockwise,
	CircularYZ_CounterClockwise, 
}
