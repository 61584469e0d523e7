/*
 * Lists the player's mailbox gifts and claims them one at a time through the server. Start builds
 * one list item per mail and tags each with its mail index. A claim click sends a _mail request
 * carrying that mail's seq and remembers the index in recvItemIdx; the reply then arrives through
 * RecvSuccess or RecvFail. A successful reply applies the reward by mail type and removes the
 * item. recvItemIdx holds a single index, so a second claim sent before the first reply overwrites
 * it.
 */
using JsonFx.Json;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PresentBoxPopup : GameDefine
{
	public GameObject objPresent;
	public GameObject objPresentContainer;
	public Text textTitle;
	
	private Sprite[] sprites;

	private NetMailListData mailListData;
	private List<PresentListItem> items = new List<PresentListItem>();

	/// <summary>
	/// Index into mailListData.mails of the claim that is waiting for a reply.
	/// </summary>
	private int recvItemIdx;
	//////////////////////////////////////////////////
	void Start()
	{
		sprites = Resources.LoadAll<Sprite>("_Sprites/PopShopItem");

		textTitle.text = TextManager.Instance.GetText(TextTypeEnum.Text_12_1);

		mailListData = GameDataManager.Instance.GetNetMailListData();

		int cnt = 0;
		// With no mail data the list simply stays empty.
		if (mailListData != null)
		{
			cnt = mailListData.Cnt;
			for (int i = 0; i < cnt; i++)
			{
				GameObject goItem = GameObject.Instantiate<GameObject>(objPresent, Vector3.zero, Quaternion.identity) as GameObject;
				PresentListItem item = goItem.GetComponent<PresentListItem>();
				item.Target = this.gameObject;
				// PresentIdx indexes mailListData.mails and is never renumbered, so it stays valid
				// after other items are removed.
				item.PresentIdx = i;
				goItem.transform.SetParent(objPresentContainer.transform);
				goItem.transform.localScale = Vector3.one;
				goItem.transform.localPosition = Vector3.zero;
				items.Add(item);
			}
		}
	}

	void Update()
	{
		if (Application.platform == RuntimePlatform.WebGLPlayer || Application.platform == RuntimePlatform.Android)
		{
			if (Input.GetKeyUp(KeyCode.Escape))
				OnClickBtnExit();
		}
	}
	public void OnClickBtnRecvPresent(int itemIdx)
	{
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);

		RequestMail(itemIdx);
	}
	public void OnClickBtnExit()
	{
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);

		PopupManager.Instance.DestoryPopup(this.gameObject);
	}

	public Sprite GetSpriteItem(MailType type)
	{
		return GetSprite(resItemName[(int)type]);
	}

	public Sprite GetSprite(string name)
	{
		if (sprites != null)
			foreach (Sprite sprite in sprites)
				if (sprite.name.Equals(name))
					return sprite;

		return null;
	}

	/// <summary>
	/// result is the server's Up flag. The matching item is removed and MailCount is decremented
	/// whether or not the reward was granted.
	/// </summary>
	private void RecvMailItem(bool result)
	{
		foreach (PresentListItem item in items)
		{
			if (item.PresentIdx == recvItemIdx)
			{
				if (result)
				{
					Dictionary<string, object> dic = mailListData.mails[recvItemIdx];
					if (dic != null)
					{
						int type = (int)dic["type"];
						int cnt = (int)dic["cnt"];
						// Types 97, 98 and 99 open stages and then quit the application right
						// after saving. Every type other than 80 and those three is treated as a
						// MailType item.
						if (type == 80)
						{
							GameDataManager.Instance.TotalStarCount += cnt;
							GameDataManager.Instance.SaveGameData();
							PopupManager.Instance.RefreshMyInfo();						
						}
						else if (type == 97)
                        {
							GameDataManager.Instance.OpenStageReal(cnt);
							GameDataManager.Instance.SaveGameData();
							Application.Quit();
						}
						else if (type == 98)
						{
							GameDataManager.Instance.OpenStageDark(cnt);
							GameDataManager.Instance.SaveGameData();
							Application.Quit();
						}
						else if (type == 99)
                        {
							GameDataManager.Instance.OpenStage(cnt);
							GameDataManager.Instance.SaveGameData();
							Application.Quit();
						}
						else
						{
							MailType eType = (MailType)type;
							GameDataManager.Instance.AddMailItem(eType, cnt);
							GameDataManager.Instance.SaveGameData();
							PopupManager.Instance.RefreshMyInfo();
						}
					}
				}

				// Removing from items inside the foreach only works because the break follows at
				// once, before the enumerator would be advanced again.
				items.Remove(item);
				Destroy(item.gameObject);

				GameDataManager.Instance.MailCount--;

				break;
			}
		}
	}

	////////////////////////////////////////////
	private void RequestMail(int idx)
	{
		Dictionary<string, object> dic = mailListData.mails[idx];
		if (dic != null)
		{
			recvItemIdx = idx;
			// The progress indicator is hidden again in both RecvSuccess and RecvFail.
			PopupManager.Instance.ShowProgress();

			csNetworkManager.Instance.ClearParam();

			Dictionary<string, object> dicTop = new Dictionary<string, object>();
			dicTop.Add("enc", 1);
			Dictionary<string, object> dicData = new Dictionary<string, object>();						
			dicData.Add("id", GameDataManager.Instance.UserId);
			dicData.Add("seq", dic["seq"]);
			string strData = JsonWriter.Serialize(dicData);
			dicTop.Add("data", csNetworkManager.Instance.Encrypt(strData));
			string strJson = JsonWriter.Serialize(dicTop);

			csNetworkManager.Instance.AddParam("jsonData", strJson);
			// Unlike the shop's _use request, this one passes the popup's object as target, for
			// the reply handlers below.
			csNetworkManager.Instance.Request(RequestType._mail, this.gameObject, string.Empty);		
		}
	}

	public void RecvSuccess(Dictionary<string, object> dic)
	{
		// The request type is read from the network manager, not from the reply dictionary.
		RequestType type = csNetworkManager.Instance.Type;
		PopupManager.Instance.HideProgress();
		switch (type)
		{
			case RequestType._mail:
				NetMailData data = new NetMailData(dic);
				RecvMailItem(data.Up);
				break;
		}
	}

	/// <summary>
	/// On failure the error is only logged; the item stays in the list and can be claimed again.
	/// </summary>
	public void RecvFail(Dictionary<string, object> dic)
	{
		csDebug.d("Net Error [" + dic["error"] + "]");
		PopupManager.Instance.HideProgress();
	}
}
