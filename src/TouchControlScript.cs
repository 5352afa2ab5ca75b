/*
 * Turns up to five touches into unit rolls and taps. Each slot keeps the touch's last position,
 * the unit it has grabbed along with that unit's aGuid, and a consumed flag. A new touch is
 * offered to the GUI first. Each move raycasts, picks a unit and asks SlopeScript.RollDungUnit to
 * roll it by the scaled drag. A touch that ends unconsumed becomes SlopeScript.TouchUnit at its
 * release point.
 */
using UnityEngine;

public class TouchControlScript : MonoBehaviour
{
	private const int cTouchLimit = 5;
	public ViewControlScript paramViewControlScript;
	public SlopeScript paramSlopeScript;
	/// <summary>
	/// A drag is multiplied by aScreenHeight over this value: with 1024 and a height of 2048, a
	/// 10-pixel move counts as 20.
	/// </summary>
	public float paramRollVectorResolution = 1024.0f;

	/// <summary>
	/// Slots are indexed by each touch's position in Input's list for the frame, not by fingerId.
	/// </summary>
	private Vector2[] mTouchPositions = new Vector2[cTouchLimit];
	private DungUnitScript[] mTouchDownDungUnitScripts = new DungUnitScript[cTouchLimit];
	private uint[] mTouchDownDungUnitGuids = new uint[cTouchLimit];
	/// <summary>
	/// Set when the GUI or a roll consumes the touch; it stops the tap on release.
	/// </summary>
	private bool[] mTouchProcessedFlags = new bool[cTouchLimit];

	// Use this for initialization
	void Start ()
	{
		if (paramViewControlScript == null)
		{
			Debug.LogError ("paramViewControlScript is null");
		}
		if (paramSlopeScript == null)
		{
			Debug.LogError ("paramSlopeScript is null");
		}
		for (int i = 0; i < cTouchLimit; ++i)
		{
			mTouchDownDungUnitGuids[i] = 0;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if (paramViewControlScript == null)
		{
			return;
		}
		if (paramSlopeScript.aGUIScript == null)
		{
			return;
		}
		int lTouchCount = Input.touchCount;
		if (lTouchCount > cTouchLimit)
		{
			lTouchCount = cTouchLimit;
		}
		for (int iTouchCounter = 0; iTouchCounter < lTouchCount; ++iTouchCounter)
		{
			if (Input.GetTouch (iTouchCounter).phase == TouchPhase.Began)
			{
				mTouchPositions[iTouchCounter] = Input.GetTouch (iTouchCounter).position;
				mTouchProcessedFlags[iTouchCounter] = paramSlopeScript.aGUIScript.ProcessUITouch (mTouchPositions[iTouchCounter]);
			}
			else if (Input.GetTouch (iTouchCounter).phase == TouchPhase.Ended)
			{
				mTouchDownDungUnitScripts[iTouchCounter] = null;
				mTouchDownDungUnitGuids[iTouchCounter] = 0;
				if (!mTouchProcessedFlags[iTouchCounter])
				{
					paramSlopeScript.TouchUnit (Input.GetTouch (iTouchCounter).position);
				}
			}
			else if (Input.GetTouch (iTouchCounter).phase == TouchPhase.Moved)
			{
				Vector2 lDragDelta = Input.GetTouch (iTouchCounter).position - mTouchPositions[iTouchCounter];
				lDragDelta *= paramSlopeScript.aScreenHeight/paramRollVectorResolution;
				mTouchPositions[iTouchCounter] = Input.GetTouch (iTouchCounter).position;
				if (lDragDelta != Vector2.zero)
				{
					// Drops the grabbed script if its aGuid no longer matches the one stored when
					// it was grabbed.
					if (mTouchDownDungUnitScripts[iTouchCounter] != null && mTouchDownDungUnitScripts[iTouchCounter].aGuid != mTouchDownDungUnitGuids[iTouchCounter])
					{
						mTouchDownDungUnitScripts[iTouchCounter] = null;
					}
					Ray lCameraRay = Camera.main.ScreenPointToRay (mTouchPositions[iTouchCounter]);
					RaycastHit lCameraHitInfo;
					if (Physics.Raycast (lCameraRay, out lCameraHitInfo, Mathf.Infinity))
					{
						if (mTouchDownDungUnitScripts[iTouchCounter] == null)
						{
							DungUnitScript lHitDungUnitScript = lCameraHitInfo.collider.gameObject.GetComponent<DungUnitScript>();
							if (lHitDungUnitScript != null)
							{
								mTouchDownDungUnitScripts[iTouchCounter] = lHitDungUnitScript;
								mTouchDownDungUnitGuids[iTouchCounter] = lHitDungUnitScript.aGuid;
							}
							else if (paramSlopeScript.aReadyToRollDungUnitScript != null)
							{
								// When no unit is hit, the ready-to-roll unit is still grabbed if
								// the hit's z lies between paramRollLimitFarZ and
								// paramRollLimitNearZ, inclusive.
								if (lCameraHitInfo.point.z <= paramSlopeScript.paramRollLimitNearZ)
								{
									if (lCameraHitInfo.point.z >= paramSlopeScript.paramRollLimitFarZ)
									{
										mTouchDownDungUnitScripts[iTouchCounter] = paramSlopeScript.aReadyToRollDungUnitScript;
										mTouchDownDungUnitGuids[iTouchCounter] = mTouchDownDungUnitScripts[iTouchCounter].aGuid;
									}
								}
							}
						}
						// The last argument is true only while the touch is unconsumed; a true
						// result marks it consumed, so release will not also tap.
						if (paramSlopeScript.RollDungUnit (mTouchDownDungUnitScripts[iTouchCounter], lCameraHitInfo.point, paramSlopeScript.GetRollVector (lDragDelta), true, !mTouchProcessedFlags[iTouchCounter]))
						{
							mTouchProcessedFlags[iTouchCounter] = true;
						}
					}
				}
			}
		}
	}
}
