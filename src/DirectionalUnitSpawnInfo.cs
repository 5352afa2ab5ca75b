using UnityEngine;
using System.Xml;
using System.Globalization;

// Spawn info of units that walk up the slope at an angle, turning back at the outer lanes.
public class DirectionalUnitSpawnInfo : NormalUnitSpawnInfo
{
	/// <summary>
	/// Optional attribute fDirectionY: degrees from straight up the slope, positive towards +x
	/// (default 0). fSpeed and iBonusItemUnitId as for NormalUnitSpawnInfo.
	/// </summary>
	public DirectionalUnitSpawnInfo(XmlElement pUnitSpawnInfoNode)
		: base(pUnitSpawnInfoNode)
	{
		string lDirectionString = pUnitSpawnInfoNode.GetAttribute("fDirectionY");
		if (lDirectionString.Length > 0)
		{
			mDirectionY = float.Parse(lDirectionString, CultureInfo.InvariantCulture);
		}
	}
	
	// Past the first or last lane and still heading out, the heading is mirrored.
	public override bool ControlUnit(PlayEventList pPlayEventList, UnitScript pUnitScript)
	{
		Vector3[] lLanePositions = pPlayEventList.aSlopeScript.aEnemyLanePositions;
		float lFirstX = lLanePositions[0].x;
		float lLastX = lLanePositions[lLanePositions.Length - 1].x;
		float lX = pUnitScript.aPosition.x;
		if ((lX < Mathf.Min(lFirstX, lLastX) && pUnitScript.aDirectionY < 0.0f) ||
			(lX > Mathf.Max(lFirstX, lLastX) && pUnitScript.aDirectionY > 0.0f))
		{
			pUnitScript.SetMoveParam(pUnitScript.aSpeed, -pUnitScript.aDirectionY);
		}
		return true;
	}
}
