/*
 * Base for one ad provider managed by ContinuousAds. Subclasses override the show, hide, enable,
 * disable and pause hooks, and call dispatchCachedFailed so the manager can drop them and switch
 * providers.
 */
using UnityEngine;

public class ContinuousAdSystem : MonoBehaviour
{
	public delegate void AdSystem(ContinuousAdSystem system);

	/// <summary>
	/// ContinuousAds gives the provider with the largest value the listener and init.
	/// </summary>
	public float useProperbility = 10f;
	
	public event AdSystem onCachedFailed;

	public virtual void init() {
		// Persist this object when load a level..
		DontDestroyOnLoad(gameObject);
	}
	
	public virtual void showAds() {
		
	}

	public virtual void hideAds() {
		
	}

	public virtual void enableAds() {
		
	}

	public virtual void disableAds() {
		
	}

	public virtual void applicationPaused() {

	}

	public virtual void applicationContinued() {

	}

	public virtual bool isSupported() {
		return true;
	}

	protected void dispatchCachedFailed() {
		if (onCachedFailed != null) {
			onCachedFailed(this);
		}
	}
}
