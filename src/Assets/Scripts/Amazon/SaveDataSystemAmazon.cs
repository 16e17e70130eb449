/*
 * Syncs the selected save keys with Whispersync through a single syncable string named data. After
 * the user is authenticated, it subscribes to the Whispersync events and starts a synchronize. The
 * first completed sync merges the cloud copy into local storage through the conflict rules,
 * uploads the result if it differs from the last upload, and marks the system ready. Later writes
 * go to local storage and trigger an upload check at most every 20 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/* Amazon GameCircle is using this class */

public class SaveDataSystemAmazon : SaveDataSystemSelectiveSync
{
	private float				   _lastSyncCheckTime;
	private AGSGameDataMap         _gameData;
	private AGSSyncableString      _syncableString;
	/// <summary>
	/// Serialized form last sent to or read from the cloud; an upload happens only when the current
	/// form differs.
	/// </summary>
	private string                 _lastSyncData = string.Empty;

	public SaveDataSystemAmazon() {}
	
	public override void init()
	{
		if(ProgressionManager.getInstance().authenticated())
		{
			progressionManagerReady();
		}
		else
		{
			ProgressionManager.getInstance().onUserAuthenticated += progressionManagerReady;
		}
	}
	
	/// <summary>
	/// Unsubscribes first so that a later authentication event cannot register the handlers twice.
	/// </summary>
	private void progressionManagerReady()
	{
		ProgressionManager.getInstance().onUserAuthenticated -= progressionManagerReady;
		
		AGSWhispersyncClient.OnNewCloudDataEvent += onNewCloudData;
		AGSWhispersyncClient.OnDataUploadedToCloudEvent += onDataUploadedToCloud;
		AGSWhispersyncClient.OnThrottledEvent += onThrottled;
		AGSWhispersyncClient.OnDiskWriteCompleteEvent += onDiskWriteComplete;
		AGSWhispersyncClient.OnFirstSynchronizeEvent += onFirstSynchronize;
		AGSWhispersyncClient.OnAlreadySynchronizedEvent += onAlreadySynchronized;
        AGSWhispersyncClient.OnSyncFailedEvent += onSyncFailed;

		AGSWhispersyncClient.Synchronize();
	}

	private void onNewCloudData()
	{
		// Reads through _syncableString, which is assigned only in the first-sync callbacks. Each
		// cloud key is merged against the local value of the same type, and then the merged state
		// is uploaded if it changed.
		string rawData = _syncableString.GetValue();

		if(rawData != null && rawData != string.Empty)
		{
			HastableSerializeAble c = new HastableSerializeAble();
			c.setSerialized(rawData);
			ICollection keys = c.data.Keys;
			object value;
			
			foreach (string key in keys)
			{
				value = c.get(key);
				resolveConflict(new ConflictData(key, getLocalValue(key, value), value));
			}

			syncIfChanged();
		}
	}

	private void onDataUploadedToCloud()
	{
	}

	private void onThrottled()
	{
	}
	
	private void onDiskWriteComplete()
	{
	}

	private void onFirstSynchronize()
	{
		AGSWhispersyncClient.OnFirstSynchronizeEvent -= onFirstSynchronize;

		_gameData = AGSWhispersyncClient.GetGameData();
		
		if(_gameData != null)
		{
			_syncableString = _gameData.GetLatestString("data");

			string rawData = _syncableString.GetValue();

			if(rawData != null && rawData != string.Empty)
			{
				HastableSerializeAble h = new HastableSerializeAble();
				h.setSerialized(rawData);

				// The local snapshot is taken before merging, so _lastSyncData holds the pre-merge
				// form, and the upload after the merge happens only when a rule changed a synced
				// key.
				setSyncDataToLocalState();
				_lastSyncData = sync.getSerialized();

				ICollection keys = h.data.Keys;
				object value;
				
				foreach (string key in keys)
				{
					value = h.get(key);
					resolveConflict(new ConflictData(key, getLocalValue(key, value), value));
				}
			}
		}
		
		syncIfChanged();
		reload(true);

         fireOnReady();
	}

	private void onAlreadySynchronized()
	{
		AGSWhispersyncClient.OnAlreadySynchronizedEvent -= onAlreadySynchronized;

		_gameData = AGSWhispersyncClient.GetGameData();
		
		if(_gameData != null)
		{
			_syncableString = _gameData.GetLatestString("data");

			string rawData = _syncableString.GetValue();

			if(rawData != null && rawData != string.Empty)
			{
				HastableSerializeAble h = new HastableSerializeAble();
				h.setSerialized(rawData);

				setSyncDataToLocalState();
				_lastSyncData = sync.getSerialized();

				ICollection keys = h.data.Keys;
				object value;
				
				foreach (string key in keys)
				{
					value = h.get(key);
					resolveConflict(new ConflictData(key, getLocalValue(key, value), value));
				}
			}
		}
		
		syncIfChanged();
		reload(true);

		fireOnReady();
	}

    /// <summary>
    /// A failed sync still marks the system ready, so the game carries on with local data.
    /// </summary>
    private void onSyncFailed()
    {
        reload(true);

        fireOnReady();
    }

	public void syncIfChanged()
	{
		// Does nothing until a sync callback has fetched the game data and the syncable string.
		if(_gameData == null || _syncableString == null)
		{
			return;
		}

		setSyncDataToLocalState();
		
		string s = sync.getSerialized();
		
		if(_lastSyncData != s)
		{
			_lastSyncData = s;
			_syncableString.Set(s);
		}
	}
	
	private void reload(bool force = false)
	{		
		float time = Time.time;
		// Throttles by Time.time. With the last check at 5 s, a write at 18 s (difference 13) is
		// skipped and one at 26 s (difference 21) uploads.
		float dif  = time - _lastSyncCheckTime;
		
		if(dif > 20f || force)
		{
			_lastSyncCheckTime = time;
			syncIfChanged();
		}
	}
	
	/// <summary>
	/// Setters write locally through the PlayerPrefs base and then may upload. The IfHigher and
	/// IfLower helpers call these virtual setters, so they reach reload too.
	/// </summary>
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
}
