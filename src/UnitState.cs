/*
 * Unit states: None is 0, then Spawn, Comeback, Physics, Stop, Blow and Stick.
 */
using UnityEngine;

public enum UnitState
{
	None				= 0,
	Spawn				= 1,
	Comeback		= 2,
	Physics			= 3,
	Stop				= 4,
	Blow				= 5,
	Stick				= 6,
}
