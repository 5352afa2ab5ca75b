// Stand-in for Unity's AudioSource and AudioClip: settings only, nothing is heard.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		AudioClip mClip;
		float mVolume = 1f;
		bool mLoop;
		bool mPlayOnAwake = true;

		public AudioClip clip { get { return mClip; } set { mClip = value; } }
		public float volume { get { return mVolume; } set { mVolume = Mathf.Clamp(value, 0f, 1f); } }
		public bool loop { get { return mLoop; } set { mLoop = value; } }
		public bool playOnAwake { get { return mPlayOnAwake; } set { mPlayOnAwake = value; } }

		public void Play() { }
		public void Stop() { }
		// a one-shot leaves no state behind
		public void PlayOneShot(AudioClip pClip) { }
	}

	public class AudioClip : Object { }
}
