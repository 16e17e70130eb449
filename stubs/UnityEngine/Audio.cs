// Stand-in for the Unity engine: AudioSource, AudioClip and AudioListener (a source plays for its clip's length, nothing is heard).
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		float _end = -1f;

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool playOnAwake = true;

		public bool isPlaying { get { return clip != null && Time.time < _end; } }

		public void Play() { _end = clip == null ? -1f : Time.time + clip.length; }

		public void Stop() { _end = -1f; }
	}

	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}
}
