/*
 * Flies this object from one local point to another along a bent path, turned to face the
 * destination, and notifies Target when it lands.
 */
using UnityEngine;

public class EffectMoveMissile : MonoBehaviour {

	public GameObject objMissile;
	public GameObject Target;

	public void Fire( Vector3 from , Vector3 to  )
	{
		Vector2 direction = (Vector2)(to - from);
		float radians = Mathf.Atan2(direction.y, direction.x);
		float angle = radians * (180 / Mathf.PI);

        // Maps Atan2's negative angles into the 0 to 360 range, so a straight-down direction of
        // -90 degrees becomes 270.
        if (angle < 0f)
		{
			angle = 180f + angle + 180f;
		}

		Vector3 middle = (from + to) * 0.5f;
        // Shifting the midpoint 30 units left and down bends the three-point path instead of
        // leaving it straight.
        middle -= new Vector3(30, 30, 0);

		this.transform.localEulerAngles = new Vector3 ( 0, 0, angle );

		Vector3[] path;

		path = new Vector3[3];
		path[0] = from;
		path[1] = middle;
		path[2] = to;

		// Positions are local, and FinishEffectMissile is sent to Target after 0.8 s. Meanwhile
		// the object shrinks from 1.3 times its scale back to its current scale over 0.6 s.
		iTween.MoveTo(this.gameObject, iTween.Hash("path",path, "time", 0.8f, "easetype", iTween.EaseType.linear, "oncomplete", "FinishEffectMissile", "oncompletetarget", Target, "islocal", true, "movetopath", false));
		iTween.ScaleFrom (this.gameObject, iTween.Hash ("scale", Vector3.one * 1.3f, "time", 0.6f, "easetype", iTween.EaseType.linear));
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
