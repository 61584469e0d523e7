using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the item shop: the icon, amount and price of row ItemIdx on the open tab. Tab 1 (gems)
/// is priced by the store; hearts and coins cost gems. Its button calls the shop's OnClickBtnBuy.
/// </summary>
public class BaseShopListItem : GameDataDefine
{
	[HideInInspector] public GameObject Target;

	public Image imgIcon;
	public Text textCount;
	public Text textPrice;

	private int itemIdx;
	public int ItemIdx { get { return itemIdx; } set { itemIdx = value; } }

	public bool VISIBLE
	{
		get { return gameObject.activeSelf; }
		set { gameObject.SetActive(value); }
	}

	public void Refresh(int tab, string price)
	{
		int[,] info = tab == 0 ? heartShopInfo : tab == 1 ? gemShopInfo : coinShopInfo;
		textCount.text = string.Format("x {0}", info[ItemIdx, 0]);
		textPrice.text = tab == 1 ? price : string.Format("{0}", info[ItemIdx, 3]);
		imgIcon.sprite = Target.GetComponent<ItemShopPopup>().GetImgIcon(ItemIdx);
		imgIcon.SetNativeSize();
	}

	public void OnClickBtnBuy()
	{
		Target.GetComponent<ItemShopPopup>().OnClickBtnBuy(ItemIdx);
	}
}
