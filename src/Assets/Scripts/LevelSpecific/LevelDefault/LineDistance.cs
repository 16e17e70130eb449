/// <summary>
/// Pooled marker line whose type tag is set to "distance".
/// </summary>
public class LineDistance : Line
{
	public LineDistance()
	{
		type = "distance";
	}
}
