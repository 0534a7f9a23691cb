/// <summary>
/// Two values: minus is 0, plus is 1.
/// </summary>
public enum Sign {
	minus,
	plus
}
