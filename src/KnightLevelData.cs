/// <summary>
/// Per-theme tuning tables for coins, hearts, energy, bosses, scoring and spawn distances. Every
/// array except scoreStackAmountData has eight entries, matching the eight rows of scorePerAction
/// that the getters read.
/// </summary>
public class KnightLevelData {
	public int[] coinGainAmount = {
			50,
			50,
			50,
			50,
			50,
			50,
			50,
			50
		};

	/// <summary>
	/// Rises by 0.02 per entry, from 0.15 at index 0 to 0.29 at index 7.
	/// </summary>
	public float[] coinPropabilityData = {
			0.15f,0.17f,0.19f,0.21f,0.23f,0.25f,0.27f,0.29f
		};
	public float[] heartPropabilityData = {
		0.04f,0.04f,0.04f,0.05f,0.05f,0.05f,0.06f,0.06f
		};
	public string[] townNames = {
			"Ender Haunt",
			"Shadowy Chambers",
			"Mourning Labyrinth",
			"Howling Quarters",
			"Whispering Caverns",
			"Emerald Tombs",
			"Sorrow Grotto",
			"Wailing Catacombs"
		};
	
	public float[] energyGainPerObstacleData = {
		0.023f, 0.023f, 0.023f, 0.021f, 0.021f, 0.021f, 0.019f, 0.019f
		};
	public float[] energyDrainPerObstacleData = {
		0.25f, 0.25f, 0.25f, 0.27f, 0.27f, 0.27f, 0.29f, 0.29f
		};
	public float[] energyGainSandClockData = {
		0.34f, 0.34f, 0.34f, 0.31f, 0.31f, 0.31f, 0.28f, 0.28f
		};
	public float[] energyGainBossData = {
		0.2f, 0.2f, 0.2f, 0.25f, 0.25f, 0.25f, 0.3f, 0.3f
		};
	/// <summary>
	/// Grows by 50 per entry, from 100 to 450.
	/// </summary>
	public int[] triggerMiniBossDistance = {
			100,150,200,250,300,350,400,450
		};
	public float[] bossTimeDuration = {
			6f,7f,8f,9f,10f,11f,12f,13f
		};
	public float[] playerAttackPower = {
			10f,10f,10f,10f,10f,10f,10f,10f
		};
	public float[] bossAttackPower = {
			0.8f,0.9f,1f,1.1f,1.2f,1.3f,1.4f,1.5f
		};
	/// <summary>
	/// Boss score caps and time-left scores both step by 100 per entry, the time-left table
	/// starting 100 higher.
	/// </summary>
	public float[] bossMaxScore = {
			500f,600f,700f,800f,900f,1000f,1100f,1200f
		};
	public float[] bossTimeLeftScore = {
			600f,700f,800f,900f,1000f,1100f,1200f,1300f
		};

	/// <summary>
	/// Rows are theme indices 0–7 and columns are actions; e.g. row 3 gives 4 for beating a
	/// monster, 2 for breaking a brick wall and −6 for hitting a gate.
	/// </summary>
	private int[,] scorePerAction = {
			{
			2,4,1,3,1,4,10,-3,-4
		},{
			3,5,1,4,1,4,10,-3,-4
		},{
			3,6,2,5,1,5,10,-5,-6
		},{
			4,7,2,6,2,5,10,-5,-6
		},{
			4,8,3,7,2,6,10,-5,-8
		},{
			5,9,3,8,2,6,10,-7,-8
		},{
			5,10,4,9,3,7,10,-7,-10
		},{
			6,11,4,10,3,7,10,-7,-10
		}
	};

	/// <summary>
	/// Four entries, unlike the eight-entry tables.
	/// </summary>
	public int[] scoreStackAmountData = {
			100,250,450,700
		};

	public float[] energyDrainRateData = {
			7f,7f,7f,6f,6f,6f,5f,5f
		};

	public int[] spawnHammerDistance = {
			9999999,9999999,70,90,110,130,150,200
		};
	public int[] spawnBerserkDistance = {
			9999999,9999999,9999999,125,150,175,200,225
		};
	public int[] spawnHeartDistance = {
			50,75,100,125,150,175,200,225
		};
	
	public int[] spawnHammerOffsetDistance = {
			10,15,20,25,30,35,40,45
		};
	public int[] spawnBerserkOffsetDistance = {
			10,20,30,40,50,60,70,80
		};
	public int[] spawnHeartOffsetDistance = {
			20,25,30,35,40,45,50,55
		};
	
	/// <summary>
	/// Each getter reads one fixed column; a theme index outside 0–7 throws
	/// IndexOutOfRangeException.
	/// </summary>
	public int GetScoreBeatMonster(int _themeIndex) {
		return scorePerAction[_themeIndex, 0];
	}
	public int GetScoreBeatMonsterBehindBrickWall(int _themeIndex) {
		return scorePerAction[_themeIndex, 1];
	}
	public int GetScoreBreakBrickWall(int _themeIndex) {
		return scorePerAction[_themeIndex, 2];
	}
	public int GetScoreBeatMonsterBehindWoodWall(int _themeIndex) {
		return scorePerAction[_themeIndex, 3];
	}
	public int GetScoreBreakWoodWall(int _themeIndex) {
		return scorePerAction[_themeIndex, 4];
	}
	public int GetScoreBeatMonsterShield(int _themeIndex) {
		return scorePerAction[_themeIndex, 5];
	}
	/// <summary>
	/// Penalty columns hold negatives, e.g. GetScoreHitBomb(2) returns −5.
	/// </summary>
	public int GetScoreHitBomb(int _themeIndex) {
		return scorePerAction[_themeIndex, 7];
	}
	public int GetScoreHitGate(int _themeIndex) {
		return scorePerAction[_themeIndex, 8];
	}
}
