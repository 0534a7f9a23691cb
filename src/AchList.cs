/// <summary>
/// Values 0 to 13: CheckPoint_1 to CheckPoint_12 are 0 to 11.
/// </summary>
public enum AchList {
	CheckPoint_1,
	CheckPoint_2,
	CheckPoint_3,
	CheckPoint_4,
	CheckPoint_5,
	CheckPoint_6,
	CheckPoint_7,
	CheckPoint_8,
	CheckPoint_9,
	CheckPoint_10,
	CheckPoint_11,
	CheckPoint_12,
	complete50Runs,
	upgrade
}
