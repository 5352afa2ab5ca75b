/*
 * Image display effect: Static is 0, Shake is 1.
 */
using UnityEngine;

public enum UIImageShowEffect
{
	Static	= 0,
	Shake		= 1,
}
