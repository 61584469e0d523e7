/*
 * Sells hearts, gems and coins in a three-tab popup. Awake loads the store sprites, starts Unity
 * IAP asynchronously and builds four list items that are reused across tabs. Tab toggles and the
 * IAP initialization callback both lead to Refresh, which redraws those items for the current tab
 * with the localized prices gathered at initialization. Hearts and coins are paid for locally with
 * DiaCount, and gems through a store purchase. Every path ends in BuyShopItem, which reads the
 * shared TabIndex and iapIdx fields, so RequestBuyItem must set both before a purchase starts.
 */
using System.Collections.Generic;
using JsonFx.Json;

using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Purchasing;

public class ItemShopPopup : GameDataDefine, IStoreListener
{	
	public GameObject objListItem;
	public GridLayoutGroup gridLayoutGroup;

	public Text textTitle;
	public Text textHeart;
	public Text textGem;
	public Text textCoin;

	public List<Toggle> tabBgs;
	public List<Text> tabTitles;

	[HideInInspector]
	public int TabIndex;

	private IStoreController storeController;
	private IExtensionProvider extensionProvider;
	/// <summary>
	/// Product index of the pending purchase. RequestBuyItem sets it, and BuyShopItem reads it,
	/// possibly later from the ProcessPurchase callback.
	/// </summary>
	private int iapIdx;

	private Sprite[] sprites;

	/// <summary>
	/// Icon names per tab, with the row given by TabIndex and the column by item index. The heart
	/// row has only three real entries, which matches Refresh hiding the fourth item on tab 0.
	/// </summary>
	private string[,] iconNames = { {"heart","heart2","heart3","" },
									{"jem","jem2","jem3","jem4"},
									{"coin","coin2","coin3","coin4"} };
	
	private string[] iapIds = { "mahjong_dia_1000_common", "mahjong_dia_10000_common",
								"mahjong_dia_20000_common", "mahjong_dia_50000_common"}; 

	/// <summary>
	/// Localized price strings filled by OnInitialized at the same index as iapIds; entries for
	/// products the store did not return keep their initial value.
	/// </summary>
	private string[] buyMoney = { "","","","" }; 

	private List<BaseShopListItem> items = new List<BaseShopListItem>();

	//////////////////////////////////////////////////
	void Awake()
	{
		sprites = Resources.LoadAll<Sprite>("_Sprites/Store");
		InitIAP();

		textTitle.text = TextManager.Instance.GetText(TextTypeEnum.Text_4_1);
		textHeart.text = TextManager.Instance.GetText(TextTypeEnum.Text_4_2);
		textGem.text = TextManager.Instance.GetText(TextTypeEnum.Text_4_3);
		textCoin.text = TextManager.Instance.GetText(TextTypeEnum.Text_4_4);

		// Always four items, one per column of the shop tables; they are redrawn for each tab
		// rather than rebuilt.
		for (int i = 0; i < 4; i++)
		{
			GameObject goItem = GameObject.Instantiate<GameObject>(objListItem, Vector3.zero, Quaternion.identity) as GameObject;
			BaseShopListItem item = goItem.GetComponent<BaseShopListItem>();
			item.ItemIdx = i;
			item.Target = this.gameObject;
			items.Add(item);
			// Parenting under the grid lets the GridLayoutGroup place the item; scale and position
			// are reset so the prefab takes the grid's own scale.
			goItem.transform.SetParent(gridLayoutGroup.gameObject.transform);
			goItem.transform.localScale = Vector3.one;
			goItem.transform.localPosition = Vector3.zero;
		}
	}

	void Start()
	{
		// Colors every tab title from TabIndex, which may already have been set by whoever opened
		// the popup before Start runs.
		for (int i = 0; i < tabBgs.Count; i++)
		{
			tabTitles[i].color = TabIndex == i ? csColors.setColorHexRGB(0x99671B) : csColors.setColorHexRGB(0xE4D0A7);
		}

		tabBgs[TabIndex].isOn = true;
	}

	void Update()
	{
		// Android's back button arrives as KeyCode.Escape, so it closes the popup just like the
		// exit button.
		if (Application.platform == RuntimePlatform.WebGLPlayer || Application.platform == RuntimePlatform.Android)
		{
			if (Input.GetKeyUp(KeyCode.Escape))
				OnClickBtnExit();
		}
	}

	public void OnClickBtnExit()
	{
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
		PopupManager.Instance.DestoryPopup(this.gameObject);
	}
	/// <summary>
	/// Runs for the tab turning off as well as the one turning on, so only the tab that became on
	/// updates TabIndex and redraws.
	/// </summary>
	public void OnEventChageToggle(int idx)
	{
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);

		tabTitles[idx].color = tabBgs[idx].isOn ? csColors.setColorHexRGB(0x99671B) : csColors.setColorHexRGB(0xE4D0A7);

		if (tabBgs[idx].isOn)
		{
			TabIndex = idx;
			Refresh();
		}
	}	

	/// <summary>
	/// Callback named in ShowConfirmPopup when diamonds run short. On confirmation it switches to
	/// the gem tab by turning that toggle on, rather than by calling Refresh directly.
	/// </summary>
	public void OnFunctionBuyDia(bool isOk)
	{
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);

		if (isOk)
		{
			TabIndex = 1;
			tabBgs[TabIndex].isOn = true;
		}
	}

	private void Refresh()
	{
		for (int i = 0; i < items.Count; i++)
		{
			// Example: TabIndex 0 with i 3 hides the item; every other combination shows it.
			items[i].VISIBLE = i == 3 && TabIndex == 0 ? false : true;
			items[i].Refresh(TabIndex, buyMoney[i]);
		}
	}

	public void OnClickBtnBuy(int subIdx)
	{
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);

		if (TabIndex == 0)
		{
			OnClickBtnBuyLife(subIdx);
		}
		else if (TabIndex == 1)
		{
			OnClickBtnBuyGem(subIdx);
		}
		else
		{
			OnClickBtnBuyCoin(subIdx);
		}
	}

    private void OnClickBtnBuyLife(int subIdx)
    {
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);

		// Column 3 of heartShopInfo is the diamond cost checked and deducted here. Column 0, the
		// heart amount, is added later in BuyShopItem.
		if (GameDataManager.Instance.DiaCount >= heartShopInfo[subIdx,3])
		{		
			GameDataManager.Instance.DiaCount -= heartShopInfo[subIdx, 3];
			RequestBuyItem(0, subIdx);

		}
		else
		{
			// The confirm popup calls OnFunctionBuyDia on this object by name.
			PopupManager.Instance.ShowConfirmPopup(TextManager.Instance.GetText(TextTypeEnum.Text_4_5),
													"OnFunctionBuyDia", this.gameObject);
		}
	}

    private void OnClickBtnBuyGem(int subIdx)
    {
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);

		// There is no diamond check here because gems are bought through the store.
		RequestBuyItem(1, subIdx);
	}

    private void OnClickBtnBuyCoin(int subIdx)
    {
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);

		if (GameDataManager.Instance.DiaCount >= coinShopInfo[subIdx, 3])
		{			
			GameDataManager.Instance.DiaCount -= coinShopInfo[subIdx, 3];

			RequestBuyItem(2, subIdx);
		}
		else
		{
			PopupManager.Instance.ShowConfirmPopup(TextManager.Instance.GetText(TextTypeEnum.Text_4_5), 
													"OnFunctionBuyDia", this.gameObject);
		}
	}

    /// <summary>
    /// idx is the tab (0 heart, 1 gem, 2 coin). Storing it in TabIndex and subIdx in iapIdx is what
    /// BuyShopItem relies on, whether it runs now or after the store's ProcessPurchase.
    /// </summary>
    private void RequestBuyItem(int idx, int subIdx)
    {
		TabIndex = idx;
		iapIdx = subIdx;
		if (idx == 1)
			RequestIAP(subIdx);
		else
			BuyShopItem();
	}

	/// <summary>
	/// Grants the item chosen by TabIndex and iapIdx, reports it to the server, saves, refreshes
	/// the info bar and shows a confirmation.
	/// </summary>
	private void BuyShopItem()
	{
        if (TabIndex == 0)
        {
			RequestItemUse(3, heartShopInfo[iapIdx, 3]);
			GameDataManager.Instance.HeartCount += heartShopInfo[iapIdx, 0];
		} 
        else if (TabIndex == 1)
        {
			// For gems the reported count is the 1-based product index rather than a cost; for
			// example, iapIdx 2 sends 3.
			RequestItemUse(0, iapIdx + 1);
			GameDataManager.Instance.DiaCount += gemShopInfo[iapIdx, 0];
		}
		else
        {
			RequestItemUse(4, coinShopInfo[iapIdx, 3]);
			GameDataManager.Instance.GoldCount += coinShopInfo[iapIdx, 0];
		}

		GameDataManager.Instance.SaveGameData();
		PopupManager.Instance.RefreshMyInfo();
		PopupManager.Instance.ShowConfirmPopup(TextManager.Instance.GetConfirm(ConfirmTypeEnum.Confirm_9), string.Empty, null);
	}

	// IAP //////////////////////////////////////////

	void InitIAP()
	{
		// Create a builder, first passing in a suite of Unity provided stores.
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		// Each product is registered as consumable under the same identifier for both Google Play
		// and the Apple App Store.
		for (int i = 0; i < iapIds.Length; i++)
		{
			// Add a product to sell / restore by way of its identifier, associating the general identifier
			// with its store-specific identifiers.
			builder.AddProduct(iapIds[i], ProductType.Consumable, new IDs() {
				{ iapIds[i], GooglePlay. Name },
				{ iapIds[i], AppleAppStore.Name },
			});
		}

		// Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
		// and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize(this, builder);
	}

	/// <summary>
	/// Both references are assigned only in OnInitialized, so this stays false until store set-up
	/// succeeds, and for good if it fails.
	/// </summary>
	private bool IsIAPInitialize()
	{
		return storeController != null && extensionProvider != null;
	}

	private void RequestIAP(int idx)
	{
		iapIdx = idx;
		string productId = iapIds[idx];
		// When the store is not ready, or the product is missing or unavailable, nothing is bought
		// and the user sees no message.
		if (IsIAPInitialize())
		{
			// Fetch the Product reference to this item
			Product p = storeController.products.WithID(productId);

			// If the look up found a product for this device's store and that product is ready to be sold ... 
			if (p != null && p.availableToPurchase)
			{
				// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
				// asynchronously.
				storeController.InitiatePurchase(p);			
			}
		}
		else
		{
			csDebug.e("############# IsIAPInitialize Fail");
		}
	}

	/// Initialization //////////////////////////////////////
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		// Purchasing has succeeded initializing. Collect our Purchasing references.
		storeController = controller;
		extensionProvider = extensions;

		csDebug.d("############ OnInitialized");

		// Matches each returned product to its iapIds slot by identifier; the inner break stops at
		// the first match.
		for (int j = 0; j < storeController.products.all.Length; j++)
		{
			Product p = storeController.products.all[j];
			
			for (int i=0; i< iapIds.Length; i++)
            {
                if (p.definition.id.Equals(iapIds[i]))
                {
					buyMoney[i] = p.metadata.localizedPriceString;
					break;
                }
            }
		}

		// Until this runs or a tab toggle changes, the list items have never been refreshed.
		Refresh();
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		csDebug.d("############ OnInitializeFailed : " + error.ToString());
	}

	/// Purchasing //////////////////////////////////////////
	public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
	{
		csDebug.d("############ OnPurchaseFailed");
	}

	/// <summary>
	/// Called by Unity IAP for each completed payment. It grants the item through BuyShopItem,
	/// using the TabIndex and iapIdx stored when the purchase started.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		csDebug.d("############ ProcessPurchase " + args.purchasedProduct.definition.id);

		BuyShopItem();

		// Complete tells Unity IAP that the consumable has been delivered, so the purchase is not
		// handed back again on a later launch.
		return PurchaseProcessingResult.Complete;
	}

	/// <summary>
	/// The row comes from the current tab and the column from the item index; for example, tab 2
	/// with item 1 resolves "coin2".
	/// </summary>
	public Sprite GetImgIcon(int subIdx)
	{
		return GetSprite(iconNames[TabIndex, subIdx]);
	}

	/// <summary>
	/// Linear search by exact name that returns null when nothing matches or the sprites did not
	/// load.
	/// </summary>
	public Sprite GetSprite(string name)
	{
		if (sprites != null)
			foreach (Sprite sprite in sprites)
				if (sprite.name.Equals(name))
					return sprite;

		return null;
	}

	/// <summary>
	/// Reports spent or bought items to the server, with type selecting the item and useCnt the
	/// amount. No target object is passed, so no reply is handled here.
	/// </summary>
	private void RequestItemUse(int type, int useCnt)
	{
		// 0 다이아몬드
		// 1 슈퍼 태그
		// 2 버스트
		// 3 하트
		// 4 코인

		csNetworkManager.Instance.ClearParam();

		Dictionary<string, object> dicTop = new Dictionary<string, object>();
		dicTop.Add("enc", 1);
		Dictionary<string, object> dicData = new Dictionary<string, object>();
		dicData.Add("id", GameDataManager.Instance.UserId);
		dicData.Add("type", type.ToString());
		dicData.Add("cnt", useCnt.ToString());
		// MapIdx is sent 1-based as the level.
		dicData.Add("lvl", (GameDataManager.Instance.MapIdx + 1).ToString());	
		string strData = JsonWriter.Serialize(dicData);
		// Only the inner payload is encrypted. The outer object carries enc = 1 beside it, and the
		// whole object goes out as the single jsonData parameter.
		dicTop.Add("data", csNetworkManager.Instance.Encrypt(strData));
		string strJson = JsonWriter.Serialize(dicTop);

		csNetworkManager.Instance.AddParam("jsonData", strJson);
		csNetworkManager.Instance.Request(RequestType._use, null, string.Empty);
	}
}
