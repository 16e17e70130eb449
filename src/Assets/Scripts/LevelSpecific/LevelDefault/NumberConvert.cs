/// <summary>
/// Casts a long to float, which loses exactness above 2^24.
/// </summary>
public class NumberConvert
{
	public static float longToFloat(long value) {
		return (float)value;
	}
}
