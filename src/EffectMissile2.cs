using UnityEngine;

/// <summary>
/// A missile that flies from one card to another, then hands the hit card to Target's
/// FinishEffectMissile and removes itself.
/// </summary>
public class EffectMissile2 : MonoBehaviour
{
	[HideInInspector] public GameObject Target;
	[HideInInspector] public CardManager fromCardMgr;
	[HideInInspector] public CardManager toCardMgr;

	void Start()
	{
		Vector3[] path = { fromCardMgr.CurPosition, toCardMgr.CurPosition };
		iTween.MoveTo(gameObject, iTween.Hash("path", path, "time", 0.5f, "easetype", iTween.EaseType.linear, "oncomplete", "FinishMissile", "islocal", true, "movetopath", false));
	}

	void FinishMissile()
	{
		Target.SendMessage("FinishEffectMissile", toCardMgr);
		Destroy(gameObject);
	}
}
