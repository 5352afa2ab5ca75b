using UnityEngine;

public class AnimationObject : MonoBehaviour
{
	public AnimationClip animationClip;
	
	public void Awake()
	{
		if (animationClip == null)
		{
			Debug.LogError("animationClip is empty - " + gameObject);
		}
	    
	    // The clip is assigned in Awake, so the first OnEnable already plays it.
	    animation.clip = animationClip;
	}

    public void OnEnable()
    {
        // Playback restarts each time the object is re-enabled.
        animation.Play();
    }
}
