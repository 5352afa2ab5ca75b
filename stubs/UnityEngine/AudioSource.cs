// Stand-in for Unity's AudioSource and AudioClip: settings and playback state only, nothing is heard.
using System;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		AudioClip mClip;
		float mVolume = 1f;
		bool mLoop;
		bool mPlayOnAwake = true;
		[NonSerialized] bool mIsPlaying;

		public AudioClip clip { get { return mClip; } set { mClip = value; } }
		public float volume { get { return mVolume; } set { mVolume = Mathf.Clamp(value, 0f, 1f); } }
		public bool loop { get { return mLoop; } set { mLoop = value; } }
		public bool playOnAwake { get { return mPlayOnAwake; } set { mPlayOnAwake = value; } }
		// clips have no length here, so a played clip counts as playing until Stop
		public bool isPlaying { get { return mIsPlaying; } }

		public void Play() { mIsPlaying = mClip != null; }
		public void Stop() { mIsPlaying = false; }
		// a one-shot leaves no state behind
		public void PlayOneShot(AudioClip pClip) { }
	}

	public class AudioClip : Object { }
}
