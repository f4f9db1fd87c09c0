/*
 * Typed integer identifier. The generic parameter only separates kinds of id at compile time,
 * while equality, hashing and the conversions look only at the integer value. Only the private
 * field is serialized, both by Unity and by Json.NET's opt-in mode.
 */
namespace Assets.LanraRa.Utilities
{
	using System;
	using Newtonsoft.Json;
	using UnityEngine;

	[Serializable]
	[JsonObject(MemberSerialization.OptIn)]
	public class Id<T>
	{
		/// <summary>
		/// The parameterless constructor overwrites this -1 initializer with 0.
		/// </summary>
		[SerializeField]
		[JsonProperty]
		private int value = -1;

		public Id(int i)
		{
			this.value = i;
		}

		public Id()
		{
			this.value = 0;
		}

		[JsonIgnore]
		public int Value
		{
			get
			{
				return this.value;
			}
		}

		/// <summary>
		/// Casting to object makes the null checks compare references, so this operator does not
		/// call itself.
		/// </summary>
		public static bool operator ==(Id<T> a, Id<T> b)
		{
			if ((object)a == null)
			{
				return (object)b == null;
			}

			return (object)b != null && a.value == b.value;
		}

		public static bool operator !=(Id<T> a, Id<T> b)
		{
			if ((object)a == null)
			{
				return (object)b != null;
			}

			return (object)b == null || a.value != b.value;
		}

		public override bool Equals(object obj)
		{
			var id = obj as Id<T>;
			return id != null && id == this;
		}

		public override int GetHashCode()
		{
			return this.value.GetHashCode();
		}

		/// <summary>
		/// For example, an Id&lt;String&gt; holding 7 prints "Id&lt;String&gt;(7)".
		/// </summary>
		public override string ToString()
		{
			var type = this.GetType();
			if (type.IsGenericType)
			{
				var gens = type.GetGenericArguments();
				var str = "Id<" + gens[0].Name + ">(" + this.value.ToString() + ")";
				return str;
			}
			else
			{
				return type.Name + "(" + this.value.ToString() + ")";
			}
		}

		/// <summary>
		/// The cast keeps only the low 32 bits in an unchecked context, so 4294967301 becomes 5.
		/// </summary>
		public static implicit operator Id<T>(long x)
		{
			return new Id<T>((int)x);
		}

		/// <summary>
		/// Throws on null or non-numeric text such as "12a".
		/// </summary>
		public static implicit operator Id<T>(string x)
		{
			int value;
			if (!int.TryParse(x, out value))
			{
				throw new Exception("failed to parse id from string '" + x + "'");
			}

			return new Id<T>(value);
		}
	}
}
