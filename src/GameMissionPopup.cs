/*
 * Plays the mission-start sequence and then closes itself: an optional diamond effect, one
 * treasure marker per gem placed in objContainer, and finally the ReadyGo object. Start loads the
 * treasure sprites before starting the coroutine, since ShowTreasure looks them up.
 */
using UnityEngine;
using System;
using System.Collections;

public class GameMissionPopup : MonoBehaviour
{
	public GameObject objContainer, objReadyGo;
	public int diaCnt;

	Sprite[] sprites;

	// Use this for initialization
	void Start()
	{
		sprites = Resources.LoadAll<Sprite>("_Sprites/Treasure");

		StartCoroutine( ShowDiaEffect() );
	}

	IEnumerator ShowDiaEffect()
	{
		int gemCnt = GameDataManager.Instance.GetGemCount();

		if ( diaCnt > 0 )
		{
			GameEffectManager.Instance.EffectDia();

			// 변환 시간 잠시 대기...
			yield return new WaitForSeconds(0.7f);
		}

		if ( gemCnt > 0 )
		{
			// One treasure per frame; the gem count was read once at the start.
			for (int idx = 0; idx < gemCnt; idx++)
			{
				ShowTreasure( GameDataManager.Instance.GetGemType( idx ), GameDataManager.Instance.GetGemPosition( idx ) );
				yield return null;
			}

			// 변환 시간 잠시 대기...
			yield return new WaitForSeconds(0.8f);
		}

		objReadyGo.SetActive(true);

		yield return new WaitForSeconds(1.7f);

		PopupManager.Instance.DestoryPopup(this.gameObject);
	}

	// TICK TREASURE
	public void ShowTreasure(GemType type, Vector3 pos)
	{
		// Gem types of 0 and below spawn nothing; otherwise the sprite name is tc_ plus a
		// two-digit type, e.g. type 3 gives tc_03, with null if no sprite matches.
		if ( type > 0 )
		{
			GameObject obj = Instantiate(Resources.Load("_Prefabs/Effect/pfTreasure"), Vector3.zero, Quaternion.identity) as GameObject;
			TreasureManager treasure = obj.GetComponent<TreasureManager>();
			string spName = string.Format("tc_{0:D2}", (int)type);
			treasure.sprite = GetSprite (spName);

			obj.name = spName;
			MakeGameObj( obj, pos, Vector3.one );
		}
	}

	void MakeGameObj( GameObject obj, Vector3 pos, Vector3 size )
	{
		// Parented first so the position and scale are local to the container.
		obj.transform.SetParent(objContainer.transform);
		obj.transform.localPosition = pos;
		obj.transform.localScale = size;
	}

	private Sprite GetSprite( string spName )
	{
		if ( sprites != null )
		{
			foreach ( Sprite sp in sprites )
			{
				if ( sp.name.Equals( spName ) )
				{
					return sp;
				}
			}
		}

		return null;
	}
}
