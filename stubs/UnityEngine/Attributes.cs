// Stand-in for Unity's script attributes: RequireComponent (AddComponent adds the required type first).
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type mType;

		public RequireComponent(Type pRequiredComponent) { mType = pRequiredComponent; }
	}

	// a private field Instantiate copies
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}
}
