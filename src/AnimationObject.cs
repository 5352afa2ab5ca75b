using UnityEngine;

public class AnimationObject : MonoBehaviour
{
	public AnimationClip animationClip;
	
	public void Start()
	{
		if (animationClip == null)
		{
			Debug.LogError("animationClip is empty - " + gameObject);
		}
	    
	    // The clip is assigned in Start; OnEnable plays whatever clip the Animation component
	    // holds at that moment.
	    animation.clip = animationClip;
	}

    public void OnEnable()
    {
        // Playback restarts each time the object is re-enabled.
        animation.Play();
    }
}
