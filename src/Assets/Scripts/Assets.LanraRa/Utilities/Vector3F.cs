/*
 * Holds three float components with component-wise arithmetic and exact equality. Because the
 * struct opts in to JSON serialization, only the fields marked JsonProperty are written, under the
 * lowercase keys x, y and z.
 */
namespace Assets.LanraRa.Utilities
{
	using System;
	using Newtonsoft.Json;

	/// <summary>
	/// The game's own 3D float vector (camera positions, swipe offsets, tap points),
	/// independent of UnityEngine.Vector3 (see VectorExtensions.ToVector3 / ToVector3F).
	/// </summary>
	[Serializable]
	[JsonObject(MemberSerialization.OptIn)]
	public struct Vector3F : IEquatable<Vector3F>
	{
		[JsonProperty("x")]
		public float X;

		[JsonProperty("y")]
		public float Y;

		[JsonProperty("z")]
		public float Z;

		public Vector3F(float x, float y, float z)
		{
			this.X = x;
			this.Y = y;
			this.Z = z;
		}

		/// <summary>
		/// Built anew on each read, and being a struct, every caller gets its own copy to change.
		/// </summary>
		public static Vector3F Zero
		{
			get { return new Vector3F(0f, 0f, 0f); }
		}

		public static Vector3F operator +(Vector3F a, Vector3F b)
		{
			return new Vector3F(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
		}

		public static Vector3F operator -(Vector3F a, Vector3F b)
		{
			return new Vector3F(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
		}

		public static Vector3F operator -(Vector3F a)
		{
			return new Vector3F(-a.X, -a.Y, -a.Z);
		}

		public static Vector3F operator *(Vector3F a, float d)
		{
			return new Vector3F(a.X * d, a.Y * d, a.Z * d);
		}

		public static Vector3F operator *(float d, Vector3F a)
		{
			return new Vector3F(a.X * d, a.Y * d, a.Z * d);
		}

		/// <summary>
		/// Division follows float rules and never throws: dividing by 0 gives Infinity, or NaN for
		/// a zero component.
		/// </summary>
		public static Vector3F operator /(Vector3F a, float d)
		{
			return new Vector3F(a.X / d, a.Y / d, a.Z / d);
		}

		/// <summary>
		/// Compares exactly, with no tolerance, so values reached by different arithmetic can
		/// differ in the last bit and compare unequal. A NaN component makes a vector unequal even
		/// to itself, and Equals uses this operator too.
		/// </summary>
		public static bool operator ==(Vector3F a, Vector3F b)
		{
			return a.X == b.X && a.Y == b.Y && a.Z == b.Z;
		}

		public static bool operator !=(Vector3F a, Vector3F b)
		{
			return !(a == b);
		}

		public bool Equals(Vector3F other)
		{
			return this == other;
		}

		public override bool Equals(object obj)
		{
			return obj is Vector3F && this == (Vector3F)obj;
		}

		public override int GetHashCode()
		{
			return this.X.GetHashCode() ^ (this.Y.GetHashCode() << 2) ^ (this.Z.GetHashCode() >> 2);
		}

		public override string ToString()
		{
			// F1 rounds each component to one decimal in the current culture, so (1.26, 2, 0.04)
			// prints as (1.3, 2.0, 0.0), and some cultures use a decimal comma.
			return "(" + this.X.ToString("F1") + ", " + this.Y.ToString("F1") + ", " + this.Z.ToString("F1") + ")";
		}
	}
}
