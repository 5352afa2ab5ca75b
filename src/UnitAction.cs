/*
 * Unit action kinds; None is 3, so the default value 0 is Move.
 */
using UnityEngine;

public enum UnitAction
{
	Move				= 0,
	Push				= 1,
	Die					= 2,
	None				= 3,
	Normal				= 4,
}
