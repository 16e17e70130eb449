/*
 * Stores every value in Unity PlayerPrefs and saves to disk after each write, and it is ready as
 * soon as init runs. Booleans are kept as the ints 1 and 0.
 */
using UnityEngine;

public class SaveDataSystemDekstop : AbstractSaveDataSystem
{
	private bool _forget = false;
	
	public SaveDataSystemDekstop() 
	{
	}
	
	public override void init()
	{
		// With _forget set, running in the editor first wipes all stored prefs.
		if(_forget && Application.isEditor)
		{
			PlayerPrefs.DeleteAll();
		}

		fireOnReady();
	}
	
	public override void setBoolean(string id, bool val)
	{
		PlayerPrefs.SetInt(id, val == true ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	public override bool getBoolean(string id)
	{
		return PlayerPrefs.GetInt(id) == 1 ? true : false;
	}
	
	public override void setFloatIfLower(string id, float value)
	{
		float current = getFloat(id);
		
		if(value < current || current <= 0)
		{
			setFloat(id, value);
		}
	}
	
	public override void setFloatIfHigher(string id, float value)
	{
		float current = getFloat(id);
		
		// PlayerPrefs returns 0 for a missing key, so a stored value of zero or less counts as
		// empty and is always replaced; e.g. stored 0 and value 7 writes 7. The int helpers below
		// follow the same rule.
		if(value > current || current <= 0)
		{
			setFloat(id, value);
		}
	}
	
	public override void setFloat(string id, float value)
	{
		PlayerPrefs.SetFloat(id, value);
		PlayerPrefs.Save();
	}
	
	public override float getFloat(string id)
	{
		return PlayerPrefs.GetFloat(id);
	}

	public override void setIntIfLower(string id, int value)
	{
		int current = getInt(id);
		
		if(value < current || current <= 0)
		{
			setInt(id, value);
		}
	}
	
	public override void setIntIfHigher(string id, int value)
	{
		int current = getInt(id);
		
		if(value > current || current <= 0)
		{
			setInt(id, value);
		}
	}
	
	public override void setInt(string id, int value)
	{
		PlayerPrefs.SetInt(id, value);
		PlayerPrefs.Save();
	}
	
	public override int getInt(string id)
	{
		return PlayerPrefs.GetInt(id);
	}
}
