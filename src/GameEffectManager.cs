/*
 * Spawns visual effects and card-move animations under one shared container that survives scene
 * loads. Each public method loads a prefab from Resources by path and instantiates it. Where the
 * prefab carries its own component, the method wires the target or card managers into it.
 * MakeGameObj then parents the object under EffectContainer and sets its local position and scale.
 * EffectContainer must be assigned before any effect is requested.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEffectManager : MonoBehaviour {
    public GameObject effectContainer;

    private static GameEffectManager _instance = null;
	/// <summary>
	/// Finds an existing component in the scene or creates one on a new GameObject, and caches the
	/// result.
	/// </summary>
	public static GameEffectManager Instance
	{
		get
		{
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(GameEffectManager)) as GameEffectManager;
				if (_instance == null) {
					_instance = new GameObject ("GameEffectManager", typeof(GameEffectManager)).GetComponent<GameEffectManager>();
				}
			}
			return _instance;
		}
	}

    public GameObject EffectContainer {
        get { return effectContainer; }
        set { effectContainer = value; }
    }

	// Use this for initialization
	void Awake () {
		GameObject.DontDestroyOnLoad (gameObject);
	}
	
	public void ShowDust (Vector3 position) {
		// Effects with no component to wire only need a position; ShowDiamond and the bomb effects
		// below work the same way.
		GameObject obj = Instantiate(Resources.Load("_Prefabs/Effect/pickitem"), Vector3.zero, Quaternion.identity) as GameObject;
		MakeGameObj (obj, position, Vector3.one);
	}

	public void ShowDiamond(Vector3 position) {
		GameObject obj = Instantiate(Resources.Load("_Prefabs/Effect/diamond"), Vector3.zero, Quaternion.identity) as GameObject;
		MakeGameObj (obj, position, Vector3.one);
	}

	public void EffectBombWood(Vector3 position) {
		GameObject obj = Instantiate(Resources.Load("_Prefabs/Effect/bombWood"), Vector3.zero, Quaternion.identity) as GameObject;
		MakeGameObj (obj, position, Vector3.one);
	}

	public void EffectBombStoneBlock(Vector3 position) {
		GameObject obj = Instantiate(Resources.Load("_Prefabs/Effect/bombStoneBlock"), Vector3.zero, Quaternion.identity) as GameObject;
		MakeGameObj (obj, position, Vector3.one);
	}

	public void EffectBombIce(Vector3 position) {
		GameObject obj = Instantiate(Resources.Load("_Prefabs/Effect/bombIce"), Vector3.zero, Quaternion.identity) as GameObject;
		MakeGameObj (obj, position, Vector3.one);
	}

	public void EffectPresentOpenFog() {
		GameObject obj = Instantiate(Resources.Load("_Prefabs/Effect/presentOpenFog"), Vector3.zero, Quaternion.identity) as GameObject;
		MakeGameObj (obj, Vector3.zero, Vector3.one);
	}

	/// <summary>
	/// The effect's target and card manager are assigned before parenting, and the effect is placed
	/// at the card's CurPosition. The thunderbolt and hammer methods follow the same pattern.
	/// </summary>
	public void EffectKeyLock(CardManager cardMgr, GameObject target) {
		GameObject obj = Instantiate(Resources.Load("_Prefabs/Effect/keyLock"), Vector3.zero, Quaternion.identity) as GameObject;
		EffectKeyLock effKeyLock = obj.GetComponent<EffectKeyLock> ();
		effKeyLock.Target = target;
		effKeyLock.cardMgr = cardMgr;
		MakeGameObj (obj, cardMgr.CurPosition, Vector3.one);
	}

	public void EffectThunderbolt(CardManager cardMgr, GameObject target) {
		GameObject obj = Instantiate(Resources.Load("_Prefabs/Effect/thunderbort"), Vector3.zero, Quaternion.identity) as GameObject;
		EffectThunderbolt effThunderbolt = obj.GetComponent<EffectThunderbolt> ();
		effThunderbolt.Target = target;
		effThunderbolt.cardMgr = cardMgr;
		MakeGameObj (obj, cardMgr.CurPosition, Vector3.one);
	}

	/// <summary>
	/// The effect sits at the container origin.
	/// </summary>
	public void EffectMissileMove(CardManager toCardMgr, GameObject target, CardManager fromCardMgr) {
		// Both the destination and the source card managers are handed to the effect component.
		GameObject obj = Instantiate(Resources.Load("_Prefabs/Effect/missileMove"), Vector3.zero, Quaternion.identity) as GameObject;
		EffectMissile2 effMissileMove = obj.GetComponent<EffectMissile2> ();
		effMissileMove.Target = target;
		effMissileMove.toCardMgr = toCardMgr;
		effMissileMove.fromCardMgr = fromCardMgr;
		MakeGameObj (obj, Vector3.zero, Vector3.one);
	}

	public void EffectHammer(CardManager cardMgr, GameObject target) {
		GameObject obj = Instantiate(Resources.Load("_Prefabs/Effect/hammer"), Vector3.zero, Quaternion.identity) as GameObject;
		EffectHammer effHammer = obj.GetComponent<EffectHammer> ();
		effHammer.Target = target;
		effHammer.cardMgr = cardMgr;
		MakeGameObj (obj, cardMgr.CurPosition, Vector3.one);
	}

    public void CardBomb(Vector3 pos) {
        GameObject obj = Instantiate(Resources.Load("_Prefabs/Effect/pfDestroy"), Vector3.zero, Quaternion.identity) as GameObject;
        MakeGameObj (obj, pos, Vector3.one);
    }

    public void EffectSeason(Vector3 pos) {
        GameObject obj = Instantiate(Resources.Load("_Prefabs/Effect/bombSeason"), Vector3.zero, Quaternion.identity) as GameObject;
        MakeGameObj (obj, pos, Vector3.one);
    }

    public void EffectDia() {
        GameObject obj = Instantiate(Resources.Load("_Prefabs/Effect/bombDia"), Vector3.zero, Quaternion.identity) as GameObject;
        MakeGameObj (obj, Vector3.zero, Vector3.one);
    }

    /// <summary>
    /// Loads from Prefabs rather than _Prefabs/Effect. startPos is read from the card's local
    /// position, and the mover is placed at that same local position inside the container.
    /// </summary>
    public void MoveCard(CardManager cardMgr, CardBoxManager boxMgr, GameBoardManager gameBoardMgr) {
        GameObject obj = Instantiate(Resources.Load("Prefabs/prefabMoveCard"), Vector3.zero, Quaternion.identity) as GameObject;
        CardMoveManager moveCard = obj.GetComponent<CardMoveManager>();
        moveCard.gameBoardMgr = gameBoardMgr;
        moveCard.CardMgr = cardMgr;
        moveCard.startPos = cardMgr.gameObject.transform.localPosition;
        moveCard.boxMgr = boxMgr;

        MakeGameObj (obj, cardMgr.gameObject.transform.localPosition, Vector3.one);
    }

    /// <summary>
    /// The world-origin position used at instantiation does not matter, because local position and
    /// scale are overwritten after SetParent. Throws if EffectContainer is unset.
    /// </summary>
    private void MakeGameObj(GameObject obj, Vector3 pos, Vector3 size) {
        obj.transform.SetParent (EffectContainer.transform);
        obj.transform.localPosition = pos;
        obj.transform.localScale = size;
    }
}
