/*
 * Plays sounds through a persistent singleton that pools AudioSource copies by prefab name. An
 * overwritable play reuses the first pooled copy, restarting it if it is still playing. A
 * non-overwritable play moves a copy out of its name's list into a separate list, where it can't
 * be reused until cleanUpPool finds it stopped and returns it. cleanUpPool runs every 0.7 s,
 * scheduled from Start. Mute state is saved in PlayerPrefs under "muted" and applied through
 * AudioListener.volume.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class SoundEffects : MonoBehaviour{

    public AudioSource step1;
    public AudioSource step2;
    public AudioSource step3;
    public AudioSource step4;
    
    public AudioSource unwrap;
    public AudioSource explosion;
    public AudioSource fall1;
    
    public AudioSource jungleSounds1;
    public AudioSource jungleSounds2;

    public AudioSource transition;
    public AudioSource transitionReversed;
    public AudioSource click;
    public AudioSource clickNo;

    

    private bool _isMuted;
    
    /// <summary>
    /// Maps a prefab name to a List of reusable AudioSources. getSource creates each list on first
    /// use, so cleanUpPool and stop can look lists up by name.
    /// </summary>
    public Hashtable _idToSound = new Hashtable();
    
    /// <summary>
    /// Sources held back from reuse while they play. Each one came from getSource with
    /// overwriteAble false.
    /// </summary>
    private List<AudioSource> _notOverwriteAbleSounds = new List<AudioSource>();
    
    public static SoundEffects script = null;
    private float _cleanUpInterval = 0.7f;
    
    public void Start()
    {
        script = this;
        DontDestroyOnLoad(this);
        
        // Restores the saved mute. _isMuted starts false here, so one toggleMute call mutes.
        if (PlayerPrefs.GetInt("muted") == 1) {
            toggleMute();
        }
        
        InvokeRepeating("cleanUpPool", _cleanUpInterval, _cleanUpInterval);
    }
    
    private void cleanUpPool() {
        int l = _notOverwriteAbleSounds.Count;
        AudioSource soundSource = null;
        
        for(int i = 0; i < l; i++) {
            soundSource = _notOverwriteAbleSounds[i];
            
            // sound has finished
            if(!soundSource.isPlaying) {
                
                // Stepping i and l back after RemoveAt keeps the next element, which has shifted
                // into slot i, from being skipped.
                _notOverwriteAbleSounds.RemoveAt(i);
                l--;
                i--;
                
                // The list for this name exists, because getSource created it before the source
                // could enter the held-back list.
                List<AudioSource> idSources = _idToSound[soundSource.name] as List<AudioSource>;
                idSources.Add(soundSource);
            }
        }
        
        
    }
    
    public AudioSource play(AudioSource prefab, float volume = -1.0f, bool overwriteAble = true)
    {
        AudioSource source = getSource(prefab, overwriteAble);
		
		// -1 means "keep the source's current volume". Any other value, including 0, is applied.
		if(volume != -1.0f)
		{
			source.volume = volume;
		}
		
        source.Play();

        return source;
    }
    
    public void toggleMute() {
		if(_isMuted)
		{
			_isMuted = false;
			AudioListener.volume = 1.0f;
			PlayerPrefs.SetInt("muted", 0);
		}
		else
		{
			_isMuted = true;
			AudioListener.volume = 0.0f;
			PlayerPrefs.SetInt("muted", 1);
		}
    }

    /**
     * used for situations like loosing/loading when the
     * game was muted before the looses.
     * (when not muted the AudioListener.volume is by default 1)
     */
    public void turnOff() {
        // game isn't muted
        if(!_isMuted) {
            AudioListener.volume = 0.0f;
        }
    }

    /**
     * used for situations like loosing/loading when the
     * game was muted before the looses.
     * (when not muted the AudioListener.volume is by default 1)
     */
    public void turnOn() {
        // game isn't muted
        if(!_isMuted) {
            AudioListener.volume = 1.0f;
        }
    }
    
    public bool getIsMuted()
    {
        return _isMuted;
    }
    
    /**
     * Stops all sounds with the same name.
     */ 
    public void stop( AudioSource prefab ) {
        List<AudioSource> idSources = _idToSound[prefab.name] as List<AudioSource>;

        if(idSources != null) {
            int l = idSources.Count;
            for(int i = 0; i < l; i++) {
                idSources[i].Stop();
            }
        }

        for(int i = 0; i < _notOverwriteAbleSounds.Count; i++) {
            if(_notOverwriteAbleSounds[i].name == prefab.name) {
                _notOverwriteAbleSounds[i].Stop();
            }
        }
    }
    
    /// <summary>
    /// Returns a source for the prefab. When the pool for its name is empty, it instantiates a new
    /// copy, names it like the prefab so later lookups by name match, and keeps it alive across
    /// scene loads.
    /// </summary>
    private AudioSource getSource( AudioSource prefab, bool overwriteAble )
    {
        List<AudioSource> idSources = _idToSound[prefab.name] as List<AudioSource>;

        if(idSources == null) {
            idSources = new List<AudioSource>();
            _idToSound[prefab.name] = idSources;
        }

        AudioSource s = null;
        
        int l = idSources.Count;
        
        if(l > 0) {
            // Reuses the first pooled source even while it plays, so a new overwritable play
            // restarts it.
            s = idSources[0];
            
            if(!overwriteAble) {
                idSources.RemoveAt(0);
                _notOverwriteAbleSounds.Add(s);
            }
        }
        else {
            s = Instantiate(prefab) as AudioSource;
            s.name = prefab.name;
            DontDestroyOnLoad(s);
            
            if(overwriteAble) {
                idSources.Add(s);
            }
            // only sounds that play once per scene can't be overwritten
            // and stay in the pool for ever.
            else {
                _notOverwriteAbleSounds.Add(s);
            }
        }

        return s;
    }
    
}
