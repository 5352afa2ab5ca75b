// Stand-in for Unity's legacy Animation, AnimationClip and AnimationState: named clip states whose time runs with scaled game time; nothing moves.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4,
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8,
	}

	public class Animation : Behaviour, IEnumerable
	{
		const float cFrameRate = 30f;	// frames of AddClip's ranges per second

		AnimationClip mClip;
		List<AnimationState> mStates = new List<AnimationState>();

		// the default clip, which Play() plays
		public AnimationClip clip { get { return mClip; } set { mClip = value; } }

		public AnimationState this[string pName]
		{
			get
			{
				foreach (AnimationState lState in mStates)
				{
					if (lState.name == pName) return lState;
				}
				return null;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState lState in mStates)
				{
					if (lState.aIsPlaying) return true;
				}
				return false;
			}
		}

		// a state of frames pFirstFrame..pLastFrame of pClip (one more frame with pAddLoopFrame)
		public void AddClip(AnimationClip pClip, string pNewName, int pFirstFrame, int pLastFrame, bool pAddLoopFrame)
		{
			int lFrames = pLastFrame - pFirstFrame + (pAddLoopFrame ? 1 : 0);
			AddState(pNewName, lFrames / cFrameRate);
		}

		AnimationState AddState(string pName, float pLength)
		{
			AnimationState lState = this[pName];
			if (lState == null)
			{
				lState = new AnimationState();
				mStates.Add(lState);
			}
			lState.Init(pName, pLength);
			return lState;
		}

		// plays the default clip
		public bool Play()
		{
			if (mClip == null) return false;
			if (this[mClip.name] == null) AddState(mClip.name, mClip.length);
			return Play(mClip.name, PlayMode.StopSameLayer);
		}

		// every state is on the one layer, so both modes stop the others; a playing state is not rewound
		public bool Play(string pName, PlayMode pMode)
		{
			AnimationState lState = this[pName];
			if (lState == null) return false;
			foreach (AnimationState lOther in mStates)
			{
				if (lOther != lState) lOther.Halt();
			}
			lState.Start();
			return true;
		}

		public void Rewind()
		{
			foreach (AnimationState lState in mStates) lState.time = 0f;
		}

		public IEnumerator GetEnumerator() { return mStates.GetEnumerator(); }
	}

	public class AnimationClip : Object
	{
		float mLength;

		// for the host's scene builders: a clip of that name lasting pLength seconds
		public AnimationClip(string pName, float pLength)
		{
			name = pName;
			mLength = pLength;
		}

		public float length { get { return mLength; } }
	}

	// time runs from the moment it was last set, at speed, while the state plays; a copy starts stopped
	public class AnimationState
	{
		string mName;
		float mLength;
		WrapMode mWrapMode = WrapMode.Default;
		float mSpeed = 1f;
		[NonSerialized] bool mEnabled;
		[NonSerialized] float mBaseTime;	// time at mStamp
		[NonSerialized] float mStamp;		// aClock when mBaseTime was taken

		// scaled game seconds
		static float aClock { get { return (float)Time.sTime; } }

		internal void Init(string pName, float pLength)
		{
			mName = pName;
			mLength = pLength;
		}

		public string name { get { return mName; } }
		public float length { get { return mLength; } }
		public WrapMode wrapMode { get { return mWrapMode; } set { mWrapMode = value; } }

		public float speed
		{
			get { return mSpeed; }
			set { Stamp(time); mSpeed = value; }
		}

		public float time
		{
			get { return mEnabled ? mBaseTime + (aClock - mStamp) * mSpeed : mBaseTime; }
			set { Stamp(value); }
		}

		void Stamp(float pTime)
		{
			mBaseTime = pTime;
			mStamp = aClock;
		}

		// Once and Default end at the clip's length; the others go on until stopped
		internal bool aIsPlaying
		{
			get
			{
				if (!mEnabled) return false;
				if (mWrapMode == WrapMode.Loop || mWrapMode == WrapMode.PingPong || mWrapMode == WrapMode.ClampForever) return true;
				float lTime = time;
				return mSpeed >= 0f ? lTime < mLength : lTime > 0f;
			}
		}

		internal void Start()
		{
			if (!aIsPlaying) Stamp(0f);
			mEnabled = true;
		}

		// as Unity's Stop: stops and rewinds
		internal void Halt()
		{
			mEnabled = false;
			Stamp(0f);
		}
	}
}
