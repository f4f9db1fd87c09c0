namespace Assets.LanraRa.Utilities
{
	using System;
	using Newtonsoft.Json;

	/// <summary>
	/// The game's own 2D float vector (map positions and dimensions in cells, screen sizes),
	/// independent of UnityEngine.Vector2 (see VectorExtensions.ToVector2 / ToVector2F).
	/// A value type: copies are changed apart from the original.
	/// </summary>
	[Serializable]
	[JsonObject(MemberSerialization.OptIn)]
	public struct Vector2F : IEquatable<Vector2F>
	{
		[JsonProperty("x")]
		public float X;

		[JsonProperty("y")]
		public float Y;

		public Vector2F(float x, float y)
		{
			this.X = x;
			this.Y = y;
		}

		public static Vector2F zero
		{
			get { return new Vector2F(0f, 0f); }
		}

		public static Vector2F one
		{
			get { return new Vector2F(1f, 1f); }
		}

		/// <summary>X as a whole map cell.</summary>
		public int intX
		{
			get { return (int)this.X; }
		}

		/// <summary>Y as a whole map cell.</summary>
		public int intY
		{
			get { return (int)this.Y; }
		}

		public static Vector2F operator +(Vector2F a, Vector2F b)
		{
			return new Vector2F(a.X + b.X, a.Y + b.Y);
		}

		public static Vector2F operator -(Vector2F a, Vector2F b)
		{
			return new Vector2F(a.X - b.X, a.Y - b.Y);
		}

		public static Vector2F operator -(Vector2F a)
		{
			return new Vector2F(-a.X, -a.Y);
		}

		public static Vector2F operator *(Vector2F a, float d)
		{
			return new Vector2F(a.X * d, a.Y * d);
		}

		public static Vector2F operator *(float d, Vector2F a)
		{
			return new Vector2F(a.X * d, a.Y * d);
		}

		public static Vector2F operator /(Vector2F a, float d)
		{
			return new Vector2F(a.X / d, a.Y / d);
		}

		public static bool operator ==(Vector2F a, Vector2F b)
		{
			return a.X == b.X && a.Y == b.Y;
		}

		public static bool operator !=(Vector2F a, Vector2F b)
		{
			return !(a == b);
		}

		public bool Equals(Vector2F other)
		{
			return this == other;
		}

		public override bool Equals(object obj)
		{
			return obj is Vector2F && this == (Vector2F)obj;
		}

		public override int GetHashCode()
		{
			return this.X.GetHashCode() ^ (this.Y.GetHashCode() << 2);
		}

		public override string ToString()
		{
			return "(" + this.X.ToString("F1") + ", " + this.Y.ToString("F1") + ")";
		}
	}
}
