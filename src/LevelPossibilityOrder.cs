/*
 * Extends PossibilityOrder with an inspector-set array of obstacle types.
 */
using UnityEngine;

public class LevelPossibilityOrder : PossibilityOrder
{
	public KnightGameplay00.ObstacleType[] obstacles;
}
