// Stand-in for Unity's Vector2: 2D vector math.
namespace UnityEngine
{
	/// <summary>
	/// With no ToString override a Vector2 prints as its type name, while Unity prints its
	/// coordinates.
	/// </summary>
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float pX, float pY) { x = pX; y = pY; }

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public static Vector2 one { get { return new Vector2(1f, 1f); } }

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }

		// equal when the squared distance is under 1e-9, as Unity compares
		public static bool operator ==(Vector2 lhs, Vector2 rhs)
		{
			float lX = lhs.x - rhs.x, lY = lhs.y - rhs.y;
			return lX * lX + lY * lY < 9.99999944E-11f;
		}
		public static bool operator !=(Vector2 lhs, Vector2 rhs) { return !(lhs == rhs); }

		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }

		public override bool Equals(object pOther) { return pOther is Vector2 && x == ((Vector2)pOther).x && y == ((Vector2)pOther).y; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
	}
}
