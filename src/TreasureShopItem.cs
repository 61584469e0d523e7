/*
 * A treasure card: Start picks a lit or dimmed card sprite by the player's level for itemIdx. It
 * then shows one star per level in the table, lit up to the owned level. Clicks go to Target as
 * ChangeMenu.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TreasureShopItem : GameDataDefine
{
	public GameObject Target;
	public int itemIdx;
	public Image imgSelected;
	public Sprite starOn;
	public Sprite starOff;
	public Image imgItem;
	public List<Image> stars;

	private int maxLevel = 0;
	private bool isOn;
	private TreasureShopPopup parent;

	private void Start()
	{
		parent = Target.GetComponent<TreasureShopPopup>();

		foreach (Image star in stars)
		{
			star.gameObject.SetActive(false);
		}

		// The last positive first entry wins. If levels 0 to 2 are positive, maxLevel is 2 and
		// three stars show; if none are, one star still shows.
		for (int i = 0; i < 5; i++)
		{
			if (treasureInfo[itemIdx, i, 0] > 0)
			{
				maxLevel = i;
			}
		}

		if (GameDataManager.Instance.getTreasureLevel(itemIdx) > 0)
		{
			imgItem.sprite = parent.GetSpriteCard(string.Format("tc_{0:D2}_menu", (itemIdx+1)));
		}
		else
		{
			imgItem.sprite = parent.GetSpriteCard(string.Format("tc_{0:D2}_menu_off", (itemIdx+1)));
		}

		for (int i=0 ; i <= maxLevel ; i++)
		{
			stars[i].gameObject.SetActive(true);
			// Star i is lit when the owned level is above i, so level 2 lights stars 0 and 1.
			stars[i].sprite = (GameDataManager.Instance.getTreasureLevel(itemIdx) > i ? starOn : starOff);
		}
	}

	public void OnClickBtnItem()
	{
		Target.SendMessage("ChangeMenu", itemIdx, SendMessageOptions.DontRequireReceiver);
	}

	#region
	public bool IsOn
	{
		get{ return isOn;}
		set
		{
			isOn = value;
			imgSelected.gameObject.SetActive(value);

		}
	}
	#endregion
}
