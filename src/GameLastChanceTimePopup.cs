/*
 * Last-chance popup that sells extra play time for diamonds: a play time of 15 for 3 diamonds, or
 * 5 in Halloween mode, and 30 for 5. A purchase reports the use to the server, deducts diamonds,
 * sets the play time in GameDataManager and its map info, closes and saves. Exiting asks Target to
 * finish the Halloween run or show game over. Too few diamonds opens a prompt whose answer can
 * lead to the diamond shop.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class GameLastChanceTimePopup : MonoBehaviour
{
	[HideInInspector]
	public GameObject Target;
	public Text textBestScore, textCurScore;
	public Text textTitle, textHelp;

	void Start()
	{
		textTitle.text = TextManager.Instance.GetText (TextTypeEnum.Text_11_4);
		textHelp.text = TextManager.Instance.GetText (TextTypeEnum.Text_11_5);
		// Only Halloween mode fills the score texts: textBestScore gets the current score and
		// textCurScore the label plus the ranked score, which falls back to the current score
		// while the ranking shows "0".
		if ( GameDataManager.Instance.GamePlayMode == GamePlayMode.HalloweenMode )
		{
			NetHalloweenRankData rankData = GameDataManager.Instance.GetNetHalloweenRankListData();
			textBestScore.text = string.Empty+GameDataManager.Instance.GameScore;
			// The rank entry's scr value is cast to string, so it must be stored as a string.
			string best = (string)rankData.me["scr"];
			if ( best.Equals( "0" ) )
				best = string.Empty+GameDataManager.Instance.GameScore;
			textCurScore.text = string.Format( "{0} {1}", TextManager.Instance.GetText (TextTypeEnum.Text_17_7), best );
		}
		PopupManager.Instance.ShowMyInfo ( false );
	}

	void Update()
	{
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape))
		{
			OnClickBtnExit();
		}
	}

	public void OnClickBtnExit()
	{
		SoundManager.Instance.PlayEffect( SoundEType.PS_EFFECT_41 );

		// With no Target the popup only closes.
		if ( Target != null )
		{
			if ( GameDataManager.Instance.GamePlayMode == GamePlayMode.HalloweenMode )
				Target.SendMessage("FinishHalloween", SendMessageOptions.DontRequireReceiver);
			else
				Target.SendMessage("ShowGameOver", SendMessageOptions.DontRequireReceiver);
		}
		PopupManager.Instance.DestoryPopup(this.gameObject);
		PopupManager.Instance.HideMyInfo ();
	}

	public void OnClickBtnUseTime15()
	{
		SoundManager.Instance.PlayEffect( SoundEType.PS_EFFECT_41 );

		int needDia = 3;
		if ( GameDataManager.Instance.GamePlayMode == GamePlayMode.HalloweenMode )
			needDia = 5;

		if ( GameDataManager.Instance.DiaCount >= needDia )
		{
			// Reported with type 1, the diamond cost and the one-based level before the local
			// deduction.
			RequestItemUse(1, needDia, GameDataManager.Instance.MapIdx+1 );
			GameDataManager.Instance.DiaCount -= needDia;
			// Both play time fields get the same value so the game data and its map info agree.
			GameDataManager.Instance.PlayTime = 15;
			GameDataManager.Instance.GameMapInfo.PlayTime = 15;
			PopupManager.Instance.DestoryPopup(this.gameObject);
			GameDataManager.Instance.SaveGameData();
			PopupManager.Instance.HideMyInfo ();
		}
		else
		{
			// The confirm popup calls OnFunctionBuyDia here by name.
			PopupManager.Instance.ShowConfirmPopup(TextManager.Instance.GetText (TextTypeEnum.Text_4_5), "OnFunctionBuyDia", this.gameObject);
		}
	}

	public void OnClickBtnUseTime30()
	{
		SoundManager.Instance.PlayEffect( SoundEType.PS_EFFECT_41 );

		// Costs 5 diamonds in every mode.
		if ( GameDataManager.Instance.DiaCount >= 5 )
		{
			RequestItemUse(1, 5, GameDataManager.Instance.MapIdx+1 );
			GameDataManager.Instance.DiaCount -= 5;
			GameDataManager.Instance.PlayTime = 30;
			GameDataManager.Instance.GameMapInfo.PlayTime = 30;
			PopupManager.Instance.DestoryPopup(this.gameObject);
			GameDataManager.Instance.SaveGameData();
			PopupManager.Instance.HideMyInfo ();
		}
		else
		{
			PopupManager.Instance.ShowConfirmPopup(TextManager.Instance.GetText (TextTypeEnum.Text_4_5), "OnFunctionBuyDia", this.gameObject);
		}
	}


	public void OnFunctionBuyDia(bool isOk)
	{
		SoundManager.Instance.PlayEffect( SoundEType.PS_EFFECT_41 );
		if ( isOk )
		{
			PopupManager.Instance.ShowBaseShop(SHOP_ITEM_TYPE.TYPE_DIA);
		}
	}

	/// <summary>
	/// Level comes from the caller rather than MapIdx; the inner JSON is encrypted and wrapped with
	/// enc set to 1, and the request has no callback.
	/// </summary>
	private void RequestItemUse(int type, int useCnt, int mapIdx)
	{
		csNetworkManager.Instance.ClearParam();

		Dictionary<string, object> encData = new Dictionary<string, object>();

		encData.Add( "enc", 1 );
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("id", GameDataManager.Instance.UserId);
		data.Add("type", type.ToString() );
		data.Add("cnt", useCnt.ToString() );
		data.Add("lvl", mapIdx.ToString() );

		string jsonString = JsonWriter.Serialize(data);
		encData.Add("data", csNetworkManager.Instance.Encrypt(jsonString) );
		string jsonReqString = JsonWriter.Serialize(encData);

		csNetworkManager.Instance.AddParam("jsonData", jsonReqString );
		csNetworkManager.Instance.Request( RequestType._use, null, string.Empty );
	}


}
