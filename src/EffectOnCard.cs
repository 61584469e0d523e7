using UnityEngine;
using System.Collections;

/// <summary>
/// An effect that plays on a card, then hands the card to Target's FinishEffectMissile and removes
/// itself.
/// </summary>
public class EffectOnCard : MonoBehaviour
{
	[HideInInspector] public GameObject Target;
	[HideInInspector] public CardManager cardMgr;

	void Start()
	{
		StartCoroutine(Play());
	}

	IEnumerator Play()
	{
		yield return new WaitForSeconds(0.5f);

		Target.SendMessage("FinishEffectMissile", cardMgr);
		Destroy(gameObject);
	}
}
