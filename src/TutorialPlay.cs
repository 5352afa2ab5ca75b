/*
 * Hides all child objects, then, if the player's playable day is within range, waits
 * startPlayDelay seconds and activates the children, playing their animations and splashing the
 * touch sprite. The cycle repeats after a random pause; with repeatPlay off it runs once, waits
 * for the animations to finish, hides everything and deactivates itself.
 */
using UnityEngine;
using System.Collections;

public class TutorialPlay : MonoBehaviour {
	//==================================================
	// 
	// Param
	//
	//==================================================
	public int showDayMin;				// 진행 최소 Day
	public bool showAtStart = true;		// 시작시 보여주기
	public float startPlayDelay = 5f;	// 게임 시작 후 몇 초후에 보여줄 지
	public bool repeatPlay = true;		// 계속 반복할지
	public TouchSprite touchSprite;
	public float touchSpriteShowDelay;	// 터치 스프라이트 몇 초 후 보여줄 지
	public float nextPlayDelayMin = 20f;
	public float nextPlayDelayMax = 40f;
	public int showDayMax = 100;				// 진행 최대 Day

	//==================================================
	// 
	// unity method
	//
	//==================================================
	void Start()
	{
		foreach ( Transform child in transform )
		{
			child.gameObject.SetActive(false);
		}
		
		if ( showAtStart )
		{
			int lPlayerDay = PlayData.sInstance.aUserData.playableDay;
			// Both bounds are inclusive: with the defaults, days 0 through 100 show the tutorial.
			if ( (lPlayerDay >= showDayMin) && (lPlayerDay <= showDayMax) )
			{
				StartCoroutine(ShowTutorial());
			}
		}
	}

	//==================================================
	// 
	// function method
	//
	//==================================================
	public IEnumerator ShowTutorial()
	{
		yield return new WaitForSeconds(startPlayDelay);

		while (true)
		{
			if ( touchSprite != null )
			{
				touchSprite.Splash(touchSpriteShowDelay);
			}
		
			foreach( Transform iChild in transform )
			{
				// The touch sprite is skipped here because Splash activates it and its own
				// coroutine hides it again.
				if ( touchSprite != null && touchSprite.gameObject == iChild.gameObject )
					continue;

				iChild.gameObject.SetActive(true);
				
				if(iChild.animation != null)
					iChild.animation.Play();
			}
			
			if ( repeatPlay == false )
			{
				bool lAllEnds = false;
				// The break after the yield restarts the scan, so this exits only on a pass where
				// no child animation is playing.
				while ( lAllEnds == false )
				{
					lAllEnds = true;
					foreach ( Transform iChild in transform )
					{
						if(iChild.animation != null && iChild.animation.isPlaying)
						{
							lAllEnds = false;
							yield return null;
							break;
						}
					}
				}

				foreach(Transform iChild in transform)
				{
					 iChild.gameObject.SetActive(false);
				}
				
				break;
			}

			// The pause before the next replay is random, 20 to 40 seconds with the defaults.
			float lShowDelay = Random.Range(nextPlayDelayMin, nextPlayDelayMax);
			yield return new WaitForSeconds(lShowDelay);
		}
		

		gameObject.SetActive(false);
	}
}
