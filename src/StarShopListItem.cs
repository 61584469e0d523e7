/*
 * Shows one row of the star shop. The row takes its data from starShopInfo at row ItemIdx and its
 * sprites from the GameStarShopPopup on Target, and it sends its buy click back to Target. ItemIdx
 * must be set before Start runs, because Start reads it to pick the icon, count and price.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StarShopListItem : GameDataDefine
{
	[HideInInspector] public GameObject Target;

	public RectTransform bgRectTransform;
	public GameObject objButton;
	public Image imgIcon;
	public Text textCount;
	public Text textButton;

	private int itemIdx;
	private GameStarShopPopup parent;

	private void Start()
	{
		parent = Target.GetComponent<GameStarShopPopup>();

		// Row 1 gets its icon by name. Once treasure level 4 is above zero, it switches to the off
		// sprite and hides its buy button; Refresh repeats only this check.
		if (ItemIdx == 1)
		{
			if (GameDataManager.Instance.getTreasureLevel(4) > 0)
			{
				imgIcon.sprite = parent.GetSprite("tc_05_menu_off");
				objButton.SetActive(false);
			}
			else
			{
				imgIcon.sprite = parent.GetSprite("tc_05_menu");
			}
		}
		else
		{
			// Other rows treat column 0 as a MailType for the icon. Column 1 fills the count and
			// column 3 the button label.
			imgIcon.sprite = parent.GetSpriteItem((MailType)starShopInfo[ItemIdx, 0]);
		}
		textCount.text = string.Format("{0}", starShopInfo[ItemIdx, 1]);
		textButton.text = string.Format("{0}", starShopInfo[ItemIdx, 3]);

		imgIcon.SetNativeSize();

		StartCoroutine(SetGridWidth());
	}

	public void Refresh()
	{
		if (ItemIdx == 1)
		{
			if (GameDataManager.Instance.getTreasureLevel(4) > 0)
			{
				imgIcon.sprite = parent.GetSprite("tc_05_menu_off");
				objButton.SetActive(false);
			}
			else
			{
				imgIcon.sprite = parent.GetSprite("tc_05_menu");
			}
		}
	}

	public IEnumerator SetGridWidth()
	{
		// Waiting for the end of the frame lets layout run before the text size is read. The
		// background is then 20 units wider, so a 46-wide text gives a 66-wide background.
		yield return new WaitForEndOfFrame();

		RectTransform rectTransform = textCount.gameObject.GetComponent<RectTransform>();
		Vector2 textSize = rectTransform.sizeDelta;
		Vector2 dimension = bgRectTransform.sizeDelta;
		dimension.x = textSize.x + 20f;
		dimension.y = 30;
		bgRectTransform.sizeDelta = dimension;
	}

	public void OnClickBtnStarBuy()
	{
		if (Target != null)
		{
			Target.SendMessage("OnClickBtnStarBuy", ItemIdx, SendMessageOptions.DontRequireReceiver);
		}
	}
	#region Get,Set
	public int ItemIdx
	{
		get{ return itemIdx; }
		set{ itemIdx = value; }
	}
	#endregion
}
