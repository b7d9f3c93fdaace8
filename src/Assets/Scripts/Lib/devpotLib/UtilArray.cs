/*
 * Shuffles the list in place with Fisher–Yates: each index, starting from the last, swaps with a
 * random index at or below it.
 */
using System.Collections.Generic;

namespace devpotLib
{
	public static class UtilArray
	{
		public static void Shuffle<T>(ref List<T> list)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				int j = UnityEngine.Random.Range(0, i + 1);
				T temp = list[i];
				list[i] = list[j];
				list[j] = temp;
			}
		}
	}
}
