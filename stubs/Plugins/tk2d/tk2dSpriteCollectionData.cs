// Stand-in for tk2d's sprite collection (tk2dRuntime.ISpriteCollectionForceBuild names it); it holds nothing here.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
}
