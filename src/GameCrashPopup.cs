using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameCrashPopup : MonoBehaviour
{
	[HideInInspector] public GameObject Target;
	public Text textTitle;
	public Text textHelp;
	public Text textBtn;

	private void Start()
	{
		textTitle.text = TextManager.Instance.GetText(TextTypeEnum.Text_11_6);
		textHelp.text = TextManager.Instance.GetText(TextTypeEnum.Text_11_7);
		textBtn.text = TextManager.Instance.GetText(TextTypeEnum.Text_11_8);

		PopupManager.Instance.ShowMyInfo(false);
	}

	private void Update()
	{
		#if UNITY_ANDROID
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape))
		{
			OnClickBtnExit();
		}
		#endif
	}

	public void OnClickBtnExit()
	{
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
		if (Target != null)
		{
			Target.SendMessage("ShowGameOver", SendMessageOptions.DontRequireReceiver);
		}
		PopupManager.Instance.DestoryPopup(this.gameObject);
		PopupManager.Instance.HideMyInfo();
	}

	public void OnClickBtnRollBack()
	{
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
		if (Target != null)
		{
			Target.SendMessage("UseItemRollBack", SendMessageOptions.DontRequireReceiver);
		}
		PopupManager.Instance.DestoryPopup(this.gameObject);
		PopupManager.Instance.HideMyInfo();
	}

	public void OnClickBtnUseItem()
	{
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
		if (GameDataManager.Instance.DiaCount >= 5)
		{
			RequestItemUse(2, 5, GameDataManager.Instance.MapIdx+1);

			GameDataManager.Instance.DiaCount -= 5;
			if (Target != null)
			{
				Target.SendMessage("UseCrashItem", true, SendMessageOptions.DontRequireReceiver);
			}
			PopupManager.Instance.DestoryPopup(this.gameObject);
			GameDataManager.Instance.SaveGameData();
			PopupManager.Instance.HideMyInfo();
		}
		else
		{
			PopupManager.Instance.ShowConfirmPopup(TextManager.Instance.GetText(TextTypeEnum.Text_4_5), "OnFunctionBuyDia", this.gameObject);
		}
	}

	public void OnFunctionBuyDia(bool isOk)
	{
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
		if (isOk)
		{
			PopupManager.Instance.ShowBaseShop(SHOP_ITEM_TYPE.TYPE_DIA);
		}
	}

	private void RequestItemUse(int type, int useCnt, int mapIdx)
	{
		csNetworkManager.Instance.ClearParam();

		Dictionary<string, object> postData = new Dictionary<string, object>();
		postData.Add("enc", 1);

		Dictionary<string, object> sendData = new Dictionary<string, object>();
		sendData.Add("id", GameDataManager.Instance.UserId);
		sendData.Add("type", type.ToString());
		sendData.Add("cnt", useCnt.ToString());
		sendData.Add("lvl", mapIdx.ToString());
		var orgData = JsonFx.Json.JsonWriter.Serialize(sendData);
		postData.Add("data", csNetworkManager.Instance.Encrypt(orgData));

		orgData = JsonFx.Json.JsonWriter.Serialize(postData);

		csNetworkManager.Instance.AddParam("jsonData", orgData);

		csNetworkManager.Instance.Request(RequestType._use, null, string.Empty);
	}
}
