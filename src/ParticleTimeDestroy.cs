/*
 * Counts destroyTime down by frame time and destroys the GameObject when it reaches zero.
 */
using UnityEngine;

public class ParticleTimeDestroy : MonoBehaviour
{
	public float destroyTime = 2;

	void Start()
	{
	}

	void Update()
	{
		// A start value of zero or below never counts down, so the object is then kept.
		if (destroyTime > 0)
		{
			destroyTime -= Time.deltaTime;
			if (destroyTime <= 0)
			{
				Destroy(this.gameObject);
			}
		}

	}



}
