/*
 * Screen placement choices, the center plus four edges, numbered 0 to 4.
 */
using UnityEngine;

public enum GUIPositionOffset
{
	Center	= 0,
	Left		= 1,
	Top			= 2,
	Right		= 3,
	Bottom		= 4,
}
