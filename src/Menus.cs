/// <summary>
/// none is -1, so initial to info are 0 to 6, the order GameScenes gives menuList.
/// </summary>
public enum Menus {
	none=-1,
	initial,
	start,
	hud,
	death,
	win,
	iap,
	info
}
