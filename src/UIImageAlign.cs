/*
 * Horizontal image alignment; Center is 2, after Left and Right.
 */
using UnityEngine;

public enum UIImageAlign
{
	Left	= 0,
	Right	= 1,
	Center= 2,
}
