/*
 * Creates the shop once per run: the Amazon store on devices whose model starts with Amazon, and
 * the Android store otherwise.
 */
using UnityEngine;

public class Shop 
{
	private static ShopAbstract _instance;
	
	public Shop()
	{
	}
	
	public static ShopAbstract getInstance()
	{
		if(_instance == null)
		{
			if(SystemInfo.deviceModel.StartsWith("Amazon"))
			{
				_instance = new ShopAmazon();	
			}
			else
			{
				_instance = new ShopAndroid();
			}
		}
		
		return _instance;
	}
}
