/*
 * Horizontal panel alignment; Center is 2, after Left and Right.
 */
using UnityEngine;

public enum UIPanelAlign
{
	Left	= 0,
	Right	= 1,
	Center= 2,
}
