// Stand-in for tk2d's sprites (tk2dBaseSprite, tk2dSprite, tk2dAnimatedSprite): colour, and the clip of an animation library playing on a clock of scaled time; nothing is drawn.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] Color mColor = Color.white;

	public Color color { get { return mColor; } set { mColor = value; } }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dAnimatedSprite : tk2dSprite
{
	public tk2dSpriteAnimation anim;	// the clip library
	public int clipId;

	float mClipTime;	// seconds into the clip
	bool mPlaying;
	bool mPaused;

	public tk2dSpriteAnimationClip CurrentClip
	{
		get { return (anim != null && clipId >= 0 && clipId < anim.clips.Length) ? anim.clips[clipId] : null; }
	}

	public float ClipTimeSeconds { get { return mClipTime; } }

	// starts clip pClipId of the library pClipStartTime seconds in
	public void Play(int pClipId, float pClipStartTime)
	{
		clipId = pClipId;
		mClipTime = pClipStartTime;
		mPlaying = true;
	}

	public void Pause() { mPaused = true; }

	public void Resume() { mPaused = false; }

	void Update()
	{
		if (!mPlaying || mPaused) return;
		mClipTime += Time.deltaTime;
		tk2dSpriteAnimationClip lClip = CurrentClip;
		if (lClip == null) return;
		if (lClip.loop) mClipTime %= lClip.aLength;
		else if (mClipTime >= lClip.aLength)
		{
			mClipTime = lClip.aLength;
			mPlaying = false;
		}
	}
}
