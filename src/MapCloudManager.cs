/*
 * Drifts a cloud leftward at a random speed and height; once it passes x = -450 it jumps back to x
 * = 450 with a new speed and height.
 */
using UnityEngine;

public class MapCloudManager : MonoBehaviour {

	private Transform	MyTransform			= null;

	public	float		waitTime			= 0.0f;

	private int speed = 3;

	void Start () 
	{
		speed = csRandom.getRandom (1) + 2;
		speed = speed * 40;

		MyTransform	= this.gameObject.transform;
		Vector3 position = MyTransform.localPosition;
		position.y = csRandom.getRandom (300) - 150;
		MyTransform.localPosition = position;

	}
	
	// Update is called once per frame
	void Update () 
	{
		Vector3 position = MyTransform.localPosition;
		position.x -= Time.deltaTime * speed;

		if (position.x < -450) 
		{
			// WrapAround sets the position itself, so the shifted one is dropped this frame.
			WrapAround ();
		} 
		else
		{
			MyTransform.localPosition = position;
		}
	}

	private void WrapAround()
	{
		speed = csRandom.getRandom (1) + 2;
		speed = speed * 40;

		Vector3 position = new Vector3 (450, csRandom.getRandom (300) - 150, 0);
		MyTransform.localPosition = position;
	}


}
