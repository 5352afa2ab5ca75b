/*
 * Resource kinds: None is 0, then Model, Billboard, BillboardEx and Sprite numbered 1 to 4.
 */
using UnityEngine;

public enum ResourceCategory
{
	None			= 0,
	Model			= 1,
	Billboard	= 2,
	BillboardEx=3,
	Sprite		= 4,
}
