/*
 * Movement kinds for a resource: None is 0, then Static, Ground and Fly.
 */
using UnityEngine;

public enum ResourceMoving
{
	None		= 0,
	Static	= 1,
	Ground	= 2,
	Fly			= 3,
}
