using System;

namespace AllaVex.GameLogic.Utilities
{
    /// <summary>
    /// Bit operations on [Flags] enums (e.g. the attention types of a building): test, set and clear a flag.
    /// </summary>
    public static class FlagsHelper
    {
        /// <summary>True when any bit of <paramref name="flag"/> is set in <paramref name="flags"/>.</summary>
        public static bool IsSet<T>(T flags, T flag) where T : struct, Enum
        {
            return (ToBits(flags) & ToBits(flag)) != 0;
        }

        /// <summary>Sets the bits of <paramref name="flag"/> in <paramref name="flags"/>.</summary>
        public static void Set<T>(ref T flags, T flag) where T : struct, Enum
        {
            flags = FromBits<T>(ToBits(flags) | ToBits(flag));
        }

        /// <summary>Clears the bits of <paramref name="flag"/> in <paramref name="flags"/>.</summary>
        public static void Unset<T>(ref T flags, T flag) where T : struct, Enum
        {
            flags = FromBits<T>(ToBits(flags) & ~ToBits(flag));
        }

        private static ulong ToBits<T>(T value) where T : struct, Enum
        {
            return unchecked((ulong)Convert.ToInt64(value));
        }

        private static T FromBits<T>(ulong bits) where T : struct, Enum
        {
            return (T)Enum.ToObject(typeof(T), unchecked((long)bits));
        }
    }
}
