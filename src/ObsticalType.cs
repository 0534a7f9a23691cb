/// <summary>
/// Values 0 to 8; GameScenes gives CollisionHandler Death, CheckPoint and win.
/// </summary>
public enum ObsticalType {
	Death,
	CheckPoint,
	MovingSound,
	GroupPassed,
	zoneGate,
	win,
	Add,
	Subtract,
	Multiplay
}
