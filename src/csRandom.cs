/*
 * Returns a random integer from 0 to max−1, because Unity's integer Random.Range excludes its
 * upper bound.
 */
using UnityEngine;

public class csRandom : MonoBehaviour
{
	public static int getRandom(int max) {
		return Random.Range(0, max);
	}
}
