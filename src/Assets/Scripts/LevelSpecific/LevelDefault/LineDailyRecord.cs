/// <summary>
/// A marker line whose type string, 'dailyrecord', is set when the component is constructed.
/// </summary>
public class LineDailyRecord : Line
{
	public LineDailyRecord()
	{
		type = "dailyrecord";
	}
}
