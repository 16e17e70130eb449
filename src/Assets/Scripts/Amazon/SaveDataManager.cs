/*
 * Creates the save system once and returns the same one afterwards: PlayerPrefs storage on
 * ProjectWest, the Amazon backend when the device model starts with Amazon, and Google Play
 * otherwise.
 */
using UnityEngine;

public class SaveDataManager
{
	private static AbstractSaveDataSystem _instance;
	
	public SaveDataManager() 
	{
	}
	
	public static AbstractSaveDataSystem getInstance()
	{
		if(_instance == null)
		{
			if(Settings.isPlatform(Settings.Platform.ProjectWest))
			{
				_instance = new SaveDataSystemDekstop();
			}
			else if(SystemInfo.deviceModel.StartsWith("Amazon"))
			{
				_instance = new SaveDataSystemAmazon();
			}
			else
			{
				_instance = new SaveDataSystemGooglePlay();
			}
		}

		return _instance;
	}
}
