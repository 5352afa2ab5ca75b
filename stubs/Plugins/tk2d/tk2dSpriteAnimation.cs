// Stand-in for tk2d's sprite animation library and its clips: clips looked up by name.
using System;
using UnityEngine;

public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	// the clip's index, -1 when there is none of that name
	public int GetClipIdByName(string pName)
	{
		for (int i = 0; i < clips.Length; i++)
		{
			if (clips[i].name == pName) return i;
		}
		return -1;
	}
}

[Serializable]
public class tk2dSpriteAnimationClip
{
	public string name;
	public int frameCount = 1;
	public float fps = 30f;
	public bool loop = true;

	public float aLength { get { return frameCount / fps; } }
}
