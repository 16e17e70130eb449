/// <summary>
/// Pooled marker line whose type tag is set to "previous".
/// </summary>
public class LinePrevious : Line
{
	public LinePrevious()
	{
		type = "previous";
	}
}
