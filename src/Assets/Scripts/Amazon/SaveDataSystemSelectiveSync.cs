/*
 * Keeps values in PlayerPrefs like the desktop backend, but marks a fixed set of keys, each with a
 * type, as the only ones copied into the cloud payload. setSyncDataToLocalState refreshes sync
 * from local storage. getLocalValue reads the device's value for a key in the type the cloud value
 * arrived with.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/* The data is saved to the device, but the data synced to the cloud has a limit (e.g 90 kb for google play) so
   some of the keys need to be synced and some don't 
*/

public class SaveDataSystemSelectiveSync : SaveDataSystemDekstop
{
    public const string FLOAT      = "FLOAT";
    public const string INT        = "INT";
    public const string BOOL       = "BOOL";

	protected    HastableSerializeAble sync    = new HastableSerializeAble();
	/// <summary>
	/// Maps each synced key to FLOAT, INT or BOOL.
	/// </summary>
	private      Hashtable			   _syncIds = new Hashtable();

	public SaveDataSystemSelectiveSync() 
	{
        addSyncValue("highscore_level_1", FLOAT);
        addSyncValue("highscore_level_2", FLOAT);
        addSyncValue("gifts_regular", INT);
        addSyncValue("gifts_golden", INT);
        addSyncValue("gifts_regular_used", INT);
        addSyncValue("gifts_golden_used", INT);
        addSyncValue("purchase_no_ads", BOOL);
        addSyncValue("has_played_before", BOOL);
	}

	public override void init()
	{

	}     
	
	protected void setSyncDataToLocalState()
	{
		ICollection keys   = _syncIds.Keys;
		object      value  = null;
		string      type   = null;

		foreach (string key in keys)
		{
			type = _syncIds[key] as string;

			if(type == FLOAT)
			{
				value = getFloat(key);
			}
			else if(type == INT)
			{
				value = getInt(key);
			}
			else if(type == BOOL)
			{
				value = getBoolean(key);
			}

			if(value != null)
			{
				sync.set(key, value);
			}
		}
	}

    /// <summary>
    /// Types other than float, int and bool yield null, which the conflict rules treat as no local
    /// value.
    /// </summary>
    protected object getLocalValue(string key, object value)
    {
        if(value is float)
        {
            return getFloat(key);
        }
        else if(value is int)
        {
            return getInt(key);
        }
        else if(value is bool)
        {
            return getBoolean(key);
        }

        return null;
    }

    public void addSyncValue(string id, string type)
    {
        // Hashtable.Add throws if the same id is added twice.
        _syncIds.Add(id, type);
    }
}
