/*
 * Shows one treasure at a time: its progress toward the next level, the levels reached as stars,
 * and the skill bonuses it grants. ChangeMenu selects the treasure, and RefreshItemInfo rebuilds
 * every panel from treasureInfo, indexed as [treasure, level, field]. Field 0 serves as the
 * level's target count and, when 0, marks the level as absent. Field 1 is a skill index from 0 to
 * 6, and field 2 is that level's bonus. The player's current level and count come from
 * GameDataManager.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class TreasureShopPopup : GameDataDefine
{
	[HideInInspector]
	public GameObject Target;

	public Text textTitle;
	public Sprite starOn;
	public Sprite starOff;
	public Text textItemName;
	public Text textUpgrade;
	public Text textCountInfo;
	public Image imgGage;
	public Image imgItem;
	public Image imgGem;
	public List<TreasureShopItem> menus;
	public List<Image> infoStars;
	public List<Text> itemCurInfo;
	public List<Image> itemCurIcon;
	public List<GameObject> objCurInfos;
	public List<Text> itemTotalInfo;
	public List<Image> itemTotalIcon;
	public List<GameObject> objTotalInfos;

	private RectTransform gageRectTransform;
	private int menuIdx;
	private Sprite[] sprites;

	/// <summary>
	/// Per-skill bonus sums and visibility flags for the seven skills, rebuilt on every refresh.
	/// </summary>
	private int[] itemInfo = new int[7];
	private bool[] itemInfoShow = new bool[7];

	void Awake()
	{		
		sprites = Resources.LoadAll<Sprite>("_Sprites/Treasure");
		
		textTitle.text = TextManager.Instance.GetText(TextTypeEnum.Text_7_1);
		// Cached so the gauge width can later be set through sizeDelta.
		gageRectTransform = imgGage.transform as RectTransform;

		ChangeMenu(0);
		RefreshItemInfo();
	}

	void Update()
	{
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

	public void ChangeMenu(int idx)
	{
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);

		menuIdx = idx;
				
		for (int i = 0; i < menus.Count; i++)
		{
			menus[i].IsOn = i == idx;
		}

		// D2 pads the number to two digits; for example, idx 0 gives "tc_01_pe".
		imgGem.sprite = GetSpriteCard(string.Format("tc_{0:D2}_pe", idx + 1));
		RefreshItemInfo();		
	}

	private void RefreshItemInfo()
	{	
		int idx = 0;
		
		float cntWidth = 0;
		int treasureCnt = GameDataManager.Instance.getTreasureCount(menuIdx);
		// The target is read at the player's current level, so it is the count needed to pass that
		// level.
		int maxCnt = treasureInfo[menuIdx, GameDataManager.Instance.getTreasureLevel(menuIdx), 0];
		// Example: 3 collected of 10 gives 130 * 0.3 = 39 pixels. A zero maxCnt makes this float
		// division produce no exception, and the width is replaced by the full 130 below.
		cntWidth = 130f * ((float)treasureCnt / (float)maxCnt);

		if (maxCnt == 0)
		{
			cntWidth = 130f;
			textCountInfo.text = "MAX";
		}
		else
		{
			textCountInfo.text = string.Format("{0}/{1}", treasureCnt, maxCnt);
		}			

		Vector2 sizeDelta = gageRectTransform.sizeDelta;
		sizeDelta.x = cntWidth;
		sizeDelta.y = 20;
		gageRectTransform.sizeDelta = sizeDelta;
		// Height and anchor are fixed, so only the width varies.
		gageRectTransform.anchoredPosition = new Vector2(1, 0);

		// Enum arithmetic picks consecutive text entries per treasure; for example, menuIdx 2
		// reads Text_7_3 + 2.
		textItemName.text = TextManager.Instance.GetText(TextTypeEnum.Text_7_3 + menuIdx);
		textUpgrade.text = TextManager.Instance.GetText(TextTypeEnum.Text_7_2);
		imgItem.sprite  = GetSpriteCard(string.Format("tc_{0:D2}", menuIdx + 1)); 	
		
		foreach (GameObject obj in objCurInfos)
			obj.SetActive(false);
		
		for (int i = 0; i < itemInfoShow.Length; i++)
        {
			itemInfo[i] = 0;
			itemInfoShow[i] = false;
        }

		// Only the first five levels are scanned. A skill is listed if any defined level grants
		// it, but its bonus sums only levels already reached. Example: at level 2, where levels 0
		// and 1 both give skill 3 with bonuses 5 and 10, itemInfo[3] becomes 15.
		for (int i = 0; i < 5; i++ )
        {
			if (treasureInfo[menuIdx, i, 0] > 0)
            {
				itemInfoShow[treasureInfo[menuIdx, i, 1]] = true;
				if (GameDataManager.Instance.getTreasureLevel(menuIdx) > i)
				{
					itemInfo[treasureInfo[menuIdx, i, 1]] += treasureInfo[menuIdx, i, 2];
				}
			}
        }

		for (int i = 0; i < itemInfo.Length; i++)
		{
			
			if (itemInfoShow[i])
			{				
				// idx advances only for listed skills, so rows fill from the top and objCurInfos
				// needs one row per distinct skill.
				objCurInfos[idx].SetActive(true);
				itemCurIcon[idx].gameObject.SetActive(true);
				itemCurIcon[idx].sprite = GetSpriteCard(string.Format("skil_{0}", i + 1));
				if (i == 0)
				{
					itemCurInfo[idx].text = TextManager.Instance.GetText(TextTypeEnum.Text_8_1) + " +" + itemInfo[i];
				}
				else if (i == 1)
				{
					itemCurInfo[idx].text = TextManager.Instance.GetText(TextTypeEnum.Text_8_2) + " +" + itemInfo[i];
				}
				else if (i == 2)
				{
					itemCurInfo[idx].text = TextManager.Instance.GetText(TextTypeEnum.Text_8_3) + " +" + itemInfo[i];
				}
				else if (i == 3)
				{
					itemCurInfo[idx].text = TextManager.Instance.GetText(TextTypeEnum.Text_8_4) + " +" + itemInfo[i];
				}
				else if (i == 4)
				{
					itemCurInfo[idx].text = TextManager.Instance.GetText(TextTypeEnum.Text_8_5) + " +" + itemInfo[i];
				}
				else if (i == 5)
				{
					itemCurInfo[idx].text = TextManager.Instance.GetText(TextTypeEnum.Text_8_6) + " +" + itemInfo[i];
				}
				else if (i == 6)
				{
					itemCurInfo[idx].text = TextManager.Instance.GetText(TextTypeEnum.Text_8_7) + " +" + itemInfo[i];
				}
				else
				{
					itemCurInfo[idx].text = string.Empty;
				}		
				idx++;
			}
		}

		// One star per level: hidden where no level exists, and lit where the player's level is
		// above i.
		for (int i = 0; i < infoStars.Count; i++)
		{			
			if (treasureInfo[menuIdx, i, 0] > 0)
			{				
				infoStars[i].gameObject.SetActive(true);
				infoStars[i].sprite = GameDataManager.Instance.getTreasureLevel(menuIdx) > i ? starOn : starOff;						
			}
			else
            {
				infoStars[i].gameObject.SetActive(false);
			}
		}

		// Unlike the current-bonus list, this one has a row per level showing that level's own
		// bonus, in one color once reached and another otherwise.
		for (int i = 0; i < itemTotalInfo.Count; i++)
		{
			if (treasureInfo[menuIdx, i, 0] > 0)
			{
				objTotalInfos[i].SetActive(true);						
				itemTotalIcon[i].sprite = GetSpriteCard(string.Format("skil_{0}", treasureInfo[menuIdx, i, 1] + 1));
				if (treasureInfo[menuIdx, i, 1] == 0)
				{
					itemTotalInfo[i].text = TextManager.Instance.GetText(TextTypeEnum.Text_8_1) + " +" + treasureInfo[menuIdx, i, 2];
				}
				else if (treasureInfo[menuIdx, i, 1] == 1)
				{
					itemTotalInfo[i].text = TextManager.Instance.GetText(TextTypeEnum.Text_8_2) + " +" + treasureInfo[menuIdx, i, 2];					
				}
				else if (treasureInfo[menuIdx, i, 1] == 2)
				{
					itemTotalInfo[i].text = TextManager.Instance.GetText(TextTypeEnum.Text_8_3) + " +" + treasureInfo[menuIdx, i, 2]; 
				}
				else if (treasureInfo[menuIdx, i, 1] == 3)
				{
					itemTotalInfo[i].text = TextManager.Instance.GetText(TextTypeEnum.Text_8_4) + " +" + treasureInfo[menuIdx, i, 2];
				}
				else if (treasureInfo[menuIdx, i, 1] == 4)
				{
					itemTotalInfo[i].text = TextManager.Instance.GetText(TextTypeEnum.Text_8_5) + " +" + treasureInfo[menuIdx, i, 2];
				}
				else if (treasureInfo[menuIdx, i, 1] == 5)
				{
					itemTotalInfo[i].text = TextManager.Instance.GetText(TextTypeEnum.Text_8_6) + " +" + treasureInfo[menuIdx, i, 2];
				}
				else if (treasureInfo[menuIdx, i, 1] == 6)
				{
					itemTotalInfo[i].text = TextManager.Instance.GetText(TextTypeEnum.Text_8_7) + " +" + treasureInfo[menuIdx, i, 2];
				}
				else
				{
					itemTotalInfo[i].text = string.Empty;
				}

				if (GameDataManager.Instance.getTreasureLevel(menuIdx) > i)
				{
					itemTotalInfo[i].color = csColors.setColorHexRGB(0xffffff);
				}
				else
				{
					itemTotalInfo[i].color = csColors.setColorHexRGB(0xa5a1a1);
                }
			}
			else
			{
				objTotalInfos[i].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Linear name search over the treasure sprites that returns null when nothing matches or the
	/// sprites did not load.
	/// </summary>
	public Sprite GetSpriteCard(string name)
	{
		if (sprites != null)
			foreach (Sprite sprite in sprites)
				if (sprite.name.Equals(name))
					return sprite;

		return null;
	}
}
