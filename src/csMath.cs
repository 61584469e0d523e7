/*
 * Small math helpers wrapping Unity's vector distance and an inclusive integer series sum.
 */
using UnityEngine;

public class csMath : MonoBehaviour
{
    public static float getDistance(Vector3 vec1, Vector3 vec2) {
        return Vector3.Distance(vec1, vec2);
    }

    public static int getAllSum(int start, int cnt) {
    	int sum = 0;

    	// The loop is inclusive, so cnt+1 terms are summed, e.g. (1, 3) gives 1+2+3+4 = 10.
    	for(int i=0; i<=cnt; i++) {
    		sum += (start + i);
    	}

    	return sum;
    }
}
