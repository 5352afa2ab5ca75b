// Stand-in for Unity's Renderer: visibility and material state, nothing is drawn.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		bool mEnabled = true;
		Material mSharedMaterial;
		[NonSerialized] bool mIsMaterialInstanced;	// not copied: each copy makes its own instance

		public bool enabled { get { return mEnabled; } set { mEnabled = value; } }

		public Material sharedMaterial { get { return mSharedMaterial; } set { mSharedMaterial = value; } }

		// as in Unity, the first read gives this renderer its own copy of the shared material
		public Material material
		{
			get
			{
				if (!mIsMaterialInstanced)
				{
					mSharedMaterial = new Material(mSharedMaterial);
					mSharedMaterial.name = mSharedMaterial.name + " (Instance)";
				}
				mIsMaterialInstanced = true;
				return mSharedMaterial;
			}
			set
			{
				mSharedMaterial = value;
				mIsMaterialInstanced = true;
			}
		}
	}
}
