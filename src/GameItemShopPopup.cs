/*
 * Shows the item shop as a vertically scrolled list of seven item categories, with one toggle per
 * category kept in step with the scroll position. Awake builds the list entries, and Start, which
 * relies on TabIndex already being set, selects that toggle and scrolls to it. Scrolling and
 * toggling update each other through TabIndex and a fixed step of 0.167 per category. A purchase
 * spends diamonds or gold from the itemShopInfo table, adds items, saves, refreshes counts and the
 * Target, and reports diamond purchases to the server.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class GameItemShopPopup : GameDataDefine
{
	public GameObject objListItem, objListContainer;
	public ScrollRect scrollRect;
	public GridLayoutGroup gridLayoutGroup;
	public Text textTitle;
	public List<Toggle> toggleItems;
	public List<Text> textItemCnts;
	[HideInInspector]
	public GameObject Target ;
	[HideInInspector]
	public ItemType TabIndex;

	private Sprite[] sprites = null;

	void Awake()
	{
		sprites = Resources.LoadAll<Sprite>("_Sprites/PopShopItem");

		// One entry per category index 0 to 6, the same range OnEventChangeScrollRect clamps to;
		// each entry keeps this popup as Target and its own index.
		for ( int idx = 0; idx < 7; idx++ )
		{
			GameObject objItem = Instantiate(objListItem, Vector3.zero, Quaternion.identity);
			ItemShopListItem infoItem = objItem.GetComponent<ItemShopListItem>();
			infoItem.Target = this.gameObject;
			infoItem.ItemIdx = idx;
			objItem.transform.SetParent( objListContainer.transform );
			objItem.transform.localScale = Vector3.one;
		}
	}

	// Use this for initialization
	void Start()
	{
		RefreshInfo();

		textTitle.text = TextManager.Instance.GetText (TextTypeEnum.Text_2_1);

		// Each category takes 0.167 of the scroll range, so e.g. TabIndex 3 gives 1 - 0.501 =
		// 0.499.
		toggleItems[(int)TabIndex].isOn = true;
		if ( (int)TabIndex == 0 )
		{
			scrollRect.verticalNormalizedPosition = 1.0f;
		}
		else
		{
			scrollRect.verticalNormalizedPosition = 1.0f - (int)TabIndex * 0.167f;
		}
	}

	void Update()
	{
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape))
		{
			OnClickBtnExit();
		}
	}

	public void OnEventChangeScrollRect()
	{
		// Converts the scroll position to a category, 0 at the top; adding 0.08, about half a
		// step, rounds to the nearest one, e.g. 0.5 gives (0.5 + 0.08) / 0.167 = 3.47, so 3.
		float scrollValue = 1.0f - scrollRect.verticalNormalizedPosition;
		int selIdx = (int)((scrollValue + 0.08f) / 0.167f);
		if ( selIdx < 0 ) selIdx = 0;
		else if ( selIdx >= 6 ) selIdx = 6;

		csDebug.d("########### OnEventChangeScrollRect : " + selIdx );

		if ( (int)TabIndex != selIdx )
		{
			// TabIndex changes before the toggle turns on, so if that toggle's event reaches
			// OnEventChangeTogle, its TabIndex check sees no change and does not snap the scroll.
			TabIndex = (ItemType)selIdx;
			toggleItems[selIdx].isOn = true;
		}
	}

	public void OnEventChangeTogle(int idx)
	{
		csDebug.d("########### OnEventChangeTogle : " + idx + " / " + toggleItems[idx].isOn );

		// Turning a toggle off also fires this event; only the toggle turned on is acted on.
		if ( ! toggleItems[idx].isOn ) return;

		if ( (int)TabIndex != idx )
		{
			SoundManager.Instance.PlayEffect( SoundEType.PS_EFFECT_41 );

			// Cancels scroll inertia before jumping; idx 6 gives 1 - 1.002, which the clamp raises
			// to 0.
			scrollRect.StopMovement();
			TabIndex = (ItemType)idx;
			float calcVal = 1.0f - idx * 0.167f;
			if ( calcVal < 0.0f ) calcVal = 0.0f;
			else if ( calcVal > 1.0f ) calcVal = 1.0f;
			scrollRect.verticalNormalizedPosition = calcVal;
		}
	}

	void RefreshInfo()
	{
		for ( int idx = 0; idx < textItemCnts.Count; idx++ )
		{
			textItemCnts[idx].text = string.Format("{0}", GameDataManager.Instance.GetItemCnt( (ItemType)idx ));
		}

		if ( Target != null )
		{
			Target.SendMessage("RefreshShopData", SendMessageOptions.DontRequireReceiver);
		}

		PopupManager.Instance.RefreshMyInfo ();
	}

	void InitListView(int idx)
	{
		TabIndex = (ItemType)idx;
		RefreshInfo();
	}

	public void OnFunctionBuyDia(bool isOk)
	{
		SoundManager.Instance.PlayEffect( SoundEType.PS_EFFECT_41 );
		if ( isOk )
		{
			PopupManager.Instance.ShowBaseShop(SHOP_ITEM_TYPE.TYPE_DIA);
		}
	}

	public void OnClickBtnBuy(int idx, int subIdx)
	{
		SoundManager.Instance.PlayEffect( SoundEType.PS_EFFECT_41 );

		csDebug.d("OnClickBtnBuy : " + idx + " / " + subIdx );

		bool isOk = false;

		// Column 1 picks the currency (0 diamonds, 1 gold), column 3 the price, column 0 the
		// quantity added; any other currency leaves isOk false. E.g. DiaCount 10 and price 3
		// leaves 7.
		if ( itemShopInfo[idx,subIdx,1] == 0 )
		{
			if ( GameDataManager.Instance.DiaCount >= itemShopInfo[idx,subIdx,3] )
			{
				GameDataManager.Instance.DiaCount -= itemShopInfo[idx,subIdx,3];
				isOk = true;
			}
		}
		else if ( itemShopInfo[idx,subIdx,1] == 1 )
		{
			if ( GameDataManager.Instance.GoldCount >= itemShopInfo[idx,subIdx,3] )
			{
				GameDataManager.Instance.GoldCount -= itemShopInfo[idx,subIdx,3];
				isOk = true;
			}
		}

		if ( isOk )
		{
			if ( idx == 0 ) GameDataManager.Instance.AddItem(ItemType.Easy, itemShopInfo[idx,subIdx,0]);
			else if ( idx == 1 ) GameDataManager.Instance.AddItem(ItemType.Glass, itemShopInfo[idx,subIdx,0]);
			else if ( idx == 2 ) GameDataManager.Instance.AddItem(ItemType.Hammer, itemShopInfo[idx,subIdx,0]);
			else if ( idx == 3 ) GameDataManager.Instance.AddItem(ItemType.Tornado, itemShopInfo[idx,subIdx,0]);
			else if ( idx == 4 ) GameDataManager.Instance.AddItem(ItemType.Finger, itemShopInfo[idx,subIdx,0]);
			else if ( idx == 5 ) GameDataManager.Instance.AddItem(ItemType.Hint, itemShopInfo[idx,subIdx,0]);
			else if ( idx == 6 ) GameDataManager.Instance.AddItem(ItemType.PlusTime, itemShopInfo[idx,subIdx,0]);

			GameDataManager.Instance.SaveGameData();
			
			RefreshInfo();

			if ( itemShopInfo[idx,subIdx,1] == 0 )
			{
				// Only diamond purchases are reported; the type sent is 10 plus the category, e.g.
				// Hammer at idx 2 sends 12.
				RequestItemUse(10 + idx, itemShopInfo[idx,subIdx,3]);
			}

			PopupManager.Instance.ShowConfirmPopup(TextManager.Instance.GetConfirm(ConfirmTypeEnum.Confirm_9), string.Empty, null);

		}else{
			// The confirm popup calls OnFunctionBuyDia on this object by name.
			PopupManager.Instance.ShowConfirmPopup(TextManager.Instance.GetText (TextTypeEnum.Text_4_5), "OnFunctionBuyDia", this.gameObject);
		}
	}


	public void OnClickBtnExit()
	{
		SoundManager.Instance.PlayEffect( SoundEType.PS_EFFECT_41 );
		PopupManager.Instance.DestoryPopup(this.gameObject);
	}

	public Sprite GetSpriteCard( string name )
	{
		if ( sprites != null )
		{
			foreach ( Sprite sp in sprites )
			{
				// The first sprite with an exactly matching name wins; null if none matches or
				// nothing was loaded.
				if ( sp.name.Equals( name ) )
				{
					return sp;
				}
			}
		}
		return null;
	}

	private void RequestItemUse(int type, int useCnt)
	{
		csNetworkManager.Instance.ClearParam();

		Dictionary<string, object> encData = new Dictionary<string, object>();

		encData.Add( "enc", 1 );
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("id", GameDataManager.Instance.UserId);
		data.Add("type", type.ToString() );
		data.Add("cnt", useCnt.ToString() );
		data.Add("lvl", (GameDataManager.Instance.MapIdx+1).ToString() );

		string jsonString = JsonWriter.Serialize(data);
		// The inner payload (id, type, count and one-based level, all strings) is encrypted and
		// wrapped with enc set to 1; the request has no callback.
		encData.Add("data", csNetworkManager.Instance.Encrypt(jsonString) );
		string jsonReqString = JsonWriter.Serialize(encData);

		csNetworkManager.Instance.AddParam("jsonData", jsonReqString );
		csNetworkManager.Instance.Request( RequestType._use, null, string.Empty );
	}
}
