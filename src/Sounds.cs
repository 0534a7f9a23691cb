/// <summary>
/// Eleven values, in declaration order, from buttonTap at 0 to hit at 10.
/// </summary>
public enum Sounds {
	buttonTap,
	checkPoint,
	moving,
	zoneCleared,
	start,
	gameOver,
	death,
	best,
	Upgrade,
	boost,
	hit
}
