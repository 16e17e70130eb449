/// <summary>
/// Lazily creates and hands back one shared Android push handler.
/// </summary>
public class LocalPushHandler
{
	private static AbstractLocalPushHandler _instance;

	public static AbstractLocalPushHandler GetInstance()
	{
		if (_instance == null)
		{
			_instance = new AndroidLocalPushHandler();
		}
		return _instance;
	}
}
