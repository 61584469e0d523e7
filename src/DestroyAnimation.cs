using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyAnimation : MonoBehaviour
{
    // Start is called before the first frame update
	private void Start()
	{
		base.StartCoroutine(this.DestroyAnimationObject());
	}

    // Update is called once per frame
	private void Update()
	{
	}

	private IEnumerator DestroyAnimationObject()
	{
		yield return new WaitForSeconds(2f);
		Destroy(base.gameObject);
		yield break;
	}
}
