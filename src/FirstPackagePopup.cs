using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;

public class FirstPackagePopup : MonoBehaviour, IStoreListener
{
	[HideInInspector] public GameObject Target;

	public Text textTitle;
	public Text textInfo;
	public Text textItem1;
	public Text textItem2;
	public Text textItem3;
	public Text textButton;
	private string iapId = "mahjong_first_package_9000";

	private IStoreController storeController;
	private IExtensionProvider extensionProvider;

	private void Awake()
	{
		InitIAP();
		textTitle.text = TextManager.Instance.GetText(TextTypeEnum.Text_15_1);
		textInfo.text = TextManager.Instance.GetText(TextTypeEnum.Text_15_2);
		textItem1.text = TextManager.Instance.GetText(TextTypeEnum.Text_4_3);
		textItem2.text = TextManager.Instance.GetText(TextTypeEnum.Text_4_2);
		textItem3.text = TextManager.Instance.GetText(TextTypeEnum.Text_2_6);
		textButton.text = string.Empty;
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
		PopupManager.Instance.DestoryPopup(this.gameObject);
	}

	public void OnClickBtnBuyPackage()
	{
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);

		if (IsIAPInitialize())
		{
			Product product = storeController.products.WithID(iapId);
			if (product != null && product.availableToPurchase)
			{
				storeController.InitiatePurchase(product);
			}
		}
		else
		{
			csDebug.e("############# IsIAPInitialize Fail");
		}
	}

	private void BuyPackageItem()
	{
		GameDataManager.Instance.DiaCount += 200;
		GameDataManager.Instance.HeartCount += 20;
		GameDataManager.Instance.AddItem(ItemType.Hammer, 10);
		GameDataManager.Instance.IsBuyFirstPackage = true;
		GameDataManager.Instance.SaveGameData();
		PopupManager.Instance.RefreshMyInfo();
		RequestItemUse(0, 0);
		PopupManager.Instance.ShowConfirmPopup(TextManager.Instance.GetConfirm(ConfirmTypeEnum.Confirm_9), "OnFunctionBuyPackage", this.gameObject);
	}

	public void OnFunctionBuyPackage(bool isOk)
	{
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
		if (Target != null)
		{
			Target.SendMessage("CheckFirstPackage", SendMessageOptions.DontRequireReceiver);
		}
		PopupManager.Instance.DestoryPopup(this.gameObject);
	}

	private void InitIAP()
	{
		StandardPurchasingModule module = StandardPurchasingModule.Instance ();
		ConfigurationBuilder builder = ConfigurationBuilder.Instance (module);
		builder.AddProduct(iapId, ProductType.Consumable, new IDs(){
			{iapId, GooglePlay.Name},
			{iapId, AppleAppStore.Name}
		});
		UnityPurchasing.Initialize(this, builder);
	}

	private bool IsIAPInitialize()
	{
		return (storeController != null && extensionProvider != null);
	}

	#region IStoreListener Method
	public void OnInitialized (IStoreController controller, IExtensionProvider extensions) 
	{
		storeController = controller;
		extensionProvider = extensions;
		csDebug.d("############ OnInitialized");
		csDebug.d("############ OnInitialized " + controller.products.all.Length);
		for(int i = 0; i < storeController.products.all.Length; i++)
		{
			Product product = storeController.products.all[i];
			csDebug.d("[" + i + "] : " + product.definition.id);
			if(product.definition.id.Equals(iapId))
			{
				textButton.text = product.metadata.localizedPriceString;
				break;
			}
		}
	}

	public void OnInitializeFailed (InitializationFailureReason error)
	{
		csDebug.d("############ OnInitializeFailed : " + error.ToString());
	}

	public void OnPurchaseFailed (Product i, PurchaseFailureReason p)
	{
		csDebug.d("############ OnPurchaseFailed");
	}

	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args)
	{
		csDebug.d("############ ProcessPurchase " + args.purchasedProduct.definition.id);

		BuyPackageItem();

		return PurchaseProcessingResult.Complete;
	}
	#endregion

	private void RequestItemUse(int type, int useCnt)
	{
		csNetworkManager.Instance.ClearParam();

		Dictionary<string, object> postData = new Dictionary<string, object>();
		postData.Add("enc", 1);

		Dictionary<string, object> sendData = new Dictionary<string, object>();
		sendData.Add("id", GameDataManager.Instance.UserId);
		sendData.Add("type", type.ToString());
		sendData.Add("cnt", useCnt.ToString());
		sendData.Add("lvl", (GameDataManager.Instance.MapIdx + 1).ToString());
		var orgData = JsonFx.Json.JsonWriter.Serialize(sendData);
		postData.Add("data", csNetworkManager.Instance.Encrypt(orgData));

		orgData = JsonFx.Json.JsonWriter.Serialize(postData);
		var jsonData = orgData;

		csNetworkManager.Instance.AddParam("jsonData", jsonData);

		csNetworkManager.Instance.Request(RequestType._use, null, string.Empty);
	}
}
