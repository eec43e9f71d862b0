using System.Collections.Generic;
using UnityEngine;

namespace JalvaNor.Platypus.Util
{
    /// <summary>
    /// Random picks on lists and arrays, drawn from UnityEngine.Random so a seed repeats them.
    /// </summary>
    public static class ListExtensions
    {
        /// <summary> A uniformly random element; the list must not be empty. </summary>
        public static T GetRandom<T>(this IList<T> list)
        {
            return list[Random.Range(0, list.Count)];
        }

        /// <summary> Shuffles the list in place (Fisher-Yates). </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                T item = list[i];
                list[i] = list[j];
                list[j] = item;
            }
        }
    }
}
