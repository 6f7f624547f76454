/*
 * Maps a value between ranges, adding a small offset t so the division stays defined when a range
 * has zero width.
 */
using CyclicArray;
using UnityEngine;

public static class CyclicHelpers
{
	public static float InRangeAt(float val, float min, float max, float t = .0001f)
	{
		return ((val - min + t) / (max - min + t));
	}

	public static float RemapToRange(float val, float min1, float max1, float min2, float max2, float t = .0001f)
	{
		return min2 + (val - min1) * (max2 - min2 + t) / (max1 - min1 + t);
	}

	public static float RemapLerp(float val, float min1, float max1, float min2, float max2, float t = .0001f)
	{
		// Unclamped: with range -1000..0, an x of -500 gives n of about 0.5.
		float n = InRangeAt(val, min1, max1, .0001f);
		return (min2) * (1 - n) + (max2) * n;
	}

	public static float RangeStep(int index, int count)
	{
		return (index * 1f / count);
	}
}
