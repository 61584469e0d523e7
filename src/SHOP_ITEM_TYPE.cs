/// <summary>
/// Shop tabs; PopupManager.ShowBaseShop casts these values to the tab index.
/// </summary>
public enum SHOP_ITEM_TYPE
{
	TYPE_HEART = 0,
	TYPE_DIA = 1,
	TYPE_GOLD = 2
}
