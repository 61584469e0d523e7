/*
 * Moves its own GameObject in local space with iTween, then calls the method named by onComplete
 * on target when the move ends.
 */
using UnityEngine;

public class iTweenMove : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Move(float x,float y,GameObject target,string onComplete)
	{
		// Reaches the point in a fixed 1 second with easeOutCubic, whatever the distance.
		iTween.MoveTo(gameObject, iTween.Hash ("x",x, "y",y,
		                                       "time", 1.0f,
		                                       "easetype", iTween.EaseType.easeOutCubic,
		                                       "oncomplete", onComplete,
		                                       "oncompletetarget", target,
		                                       "islocal",true,
		                                       "movetopath",false
		                                       ) );
	}
	
	public void Move(Vector3[] movePath,GameObject target,string onComplete)
	{
		// Speed is fixed instead of time, so the duration scales with path length: a 1000-unit
		// path takes 0.5 seconds.
		iTween.MoveTo (gameObject, iTween.Hash ("path",movePath,
		                                        "speed",2000,
		                                        "easetype", iTween.EaseType.linear,
		                                        "oncomplete", onComplete,
		                                        "oncompletetarget", target,
		                                        "islocal", true,
		                                        "movetopath",false
		                                        ));
	}
	
}
