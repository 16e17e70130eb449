/// <summary>
/// Pooled marker line whose type tag is set to "record".
/// </summary>
public class LineRecord : Line
{
	public LineRecord()
	{
		type = "record";
	}
}
