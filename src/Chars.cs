/// <summary>
/// Identifies one of two characters by the fixed integer values 0 and 1.
/// </summary>
public enum Chars
{
	DADDY = 0,
	HORSE = 1
}
