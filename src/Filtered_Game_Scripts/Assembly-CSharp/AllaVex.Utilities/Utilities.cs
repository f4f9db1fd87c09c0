/*
 * Builds a list that holds the same value count times, with its capacity preset to count. For
 * reference types every slot holds the same instance. A count of 0 gives an empty list, and a
 * negative count makes the List constructor throw.
 */
using System.Collections.Generic;

namespace AllaVex
{
    public static class Utilities
    {
        public static List<T> RepeatedDefault<T>(int count)
        {
            return Repeated(default(T), count);
        }
        
        public static List<T> Repeated<T>(T value, int count)
        {
            List<T> result = new List<T>(count);
            for (int i = 0; i < count; i++)
            {
                result.Add(value);
            }
            return result;
        }
    }
}
