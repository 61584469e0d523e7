/*
 * Destroys its GameObject once the attached ParticleSystem is no longer alive; without one it
 * never destroys.
 */
using UnityEngine;

public class ParticleAutoDestroy : MonoBehaviour
{
	private ParticleSystem ps;

	void Start()
	{
		ps = GetComponent<ParticleSystem>();
	}

	void Update()
	{
		if(ps)
		{
			if(!ps.IsAlive())
			{
				Destroy(this.gameObject);
			}
		}
	}
}
