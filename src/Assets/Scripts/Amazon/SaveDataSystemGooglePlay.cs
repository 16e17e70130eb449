/*
 * Syncs the selected save keys with Google Play cloud save slot 0 as UTF-8 text in the serialized
 * key:value form. Once the player is connected, it listens for cloud load and conflict events,
 * marks itself ready and loads all states. Each load merges the cloud copy into local storage
 * through the conflict rules and uploads the merged state if it differs from the last upload.
 * Writes trigger a reload at most every 20 seconds.
 */
using UnionAssets.FLE;
using UnityEngine;
using System.Text;
using System.Collections;
using System.Collections.Generic;

/* Google Google Play is using this class */

public class SaveDataSystemGooglePlay : SaveDataSystemSelectiveSync
{
	private int                    _slotId = 0;
	private float				   _lastSyncCheckTime;
	private UTF8Encoding           _encoding = new UTF8Encoding();
	private string                 _lastSyncData = string.Empty;
	
	public SaveDataSystemGooglePlay() {}
	
	public override void init()
	{
		SA_Singleton<GooglePlayConnection>.instance.addEventListener("player_connected", onPlayerConnected);
		// A disconnect also ends the wait, so ready is still reached; the reload that follows then
		// does nothing because the player is not connected.
		SA_Singleton<GooglePlayConnection>.instance.addEventListener("player_disconnected", onPlayerConnected);

		// While the connection is in progress, the listeners above catch the outcome.
		if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTING)
		{
		}
		else if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
		{
			onPlayerConnected(); // we're already connected to google play
		}
		else
		{
			SA_Singleton<GooglePlayConnection>.instance.connect();
		}
	}
	
	private void onPlayerConnected()
	{		
		SA_Singleton<GooglePlayConnection>.instance.removeEventListener("player_connected", onPlayerConnected);
		SA_Singleton<GooglePlayConnection>.instance.removeEventListener("player_disconnected", onPlayerConnected);
		
		SA_Singleton<GoogleCloudManager>.instance.addEventListener("state_conflict", onStateConflict);
		SA_Singleton<GoogleCloudManager>.instance.addEventListener("all_states_loaded", onAllStatesLoaded);

		// Ready is raised before any cloud data has loaded; the merge arrives later through
		// onAllStatesLoaded.
		fireOnReady();
		reload(true);
	}

	public void syncIfChanged()
	{
		setSyncDataToLocalState();
		
		string s = sync.getSerialized();
		
		if(_lastSyncData != s)
		{
			_lastSyncData = s;
			saveData(s);
		}
	}

	private void onAllStatesLoaded(CEvent e)
	{
		string rawData = getData();

		// getData returns an empty string when not connected. It splits into one empty piece that
		// is skipped, so no key is merged but onSync is still raised. A null result skips straight
		// to the upload check.
		if(rawData != null)
		{
			HastableSerializeAble h = new HastableSerializeAble();
			h.setSerialized(rawData);

			// The pre-merge snapshot is taken only while not yet ready; otherwise _lastSyncData
			// keeps the last uploaded form.
			if(!isReady())
			{
				setSyncDataToLocalState();
				_lastSyncData = sync.getSerialized();
			}

			ICollection keys = h.data.Keys;
			object value;
			
			foreach (string key in keys)
			{
				value = h.get(key);
				resolveConflict(new ConflictData(key, getLocalValue(key, value), value));
			}

			fireOnSynced();
		}
		
		syncIfChanged();
		fireOnReady();
	}
	
	private void reload(bool force = false)
	{
		if(!authenticated())
			return;
		
		float time = Time.time;
		float dif  = time - _lastSyncCheckTime;
		
		if(dif > 20f || force)
		{
			_lastSyncCheckTime = time;
			// Each load ends in onAllStatesLoaded, which does the merge.
			SA_Singleton<GoogleCloudManager>.instance.loadAllStates();
		}
	}

	/// <summary>
	/// Merges the server's conflicting copy into local storage. It then sends the whole merged
	/// local state as the resolution for the conflicting state key and version, and records that
	/// state as the last synced form.
	/// </summary>
	private void onStateConflict(CEvent e)
	{
		GoogleCloudResult result = e.data as GoogleCloudResult;
		HastableSerializeAble c = new HastableSerializeAble();
		c.setSerialized(result.serverConflictDataString);
		UnityEngine.Debug.Log(c.getSerialized());
		ICollection keys = c.data.Keys;
		object value;
		
		foreach (string key in keys)
		{
			value = c.get(key);
			resolveConflict(new ConflictData(key, getLocalValue(key, value), value));
		}
		
		setSyncDataToLocalState();
		_lastSyncData = sync.getSerialized();
		SA_Singleton<GoogleCloudManager>.instance.resolveState(result.stateKey, _encoding.GetBytes(_lastSyncData), result.resolvedVersion);
	}
	
	public override void setBoolean(string id, bool value)
	{
		base.setBoolean(id, value);
		reload();
	}
	
	public override void setFloat(string id, float value)
	{
		base.setFloat(id, value);
		reload();
	}
	
	public override void setInt(string id, int value)
	{
		base.setInt(id, value);
		reload();
	}

	private void saveData(string data)
	{
		if(!authenticated())
		{
			return;
		}
		
		SA_Singleton<GoogleCloudManager>.instance.updateState(_slotId, _encoding.GetBytes(data));
	}
	
	/// <summary>
	/// Only the connected state counts; connecting does not.
	/// </summary>
	public bool authenticated() 
	{
		return GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED;
	}
	
	
	private string getData()
	{
		if(!authenticated())
		{
			return string.Empty;
		}
		
		
		byte[] bytes = SA_Singleton<GoogleCloudManager>.instance.GetStateData(_slotId);
		string returnString = null;
		
		if(bytes != null)
		{
			returnString = _encoding.GetString(bytes);
		}
		
		return returnString;	
	}
}
