/*
 * Builds one item shop row from the itemShopInfo table inherited through GameDataDefine, indexed
 * as [item, option, field], and forwards buy clicks to the GameItemShopPopup on Target.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

public class ItemShopListItem : GameDataDefine
{
    public GameObject Target;

    public Image spIcon;
    public Text textTitle;
    public Text textHelp;
    public List<Image> spIcons;
    public List<Text> lbItemCounts;
    public List<Image> imgIcon;
    public List<Text> lbItemMoneys;

    private GameItemShopPopup parent;
    private int itemIdx;
    public int ItemIdx { get { return this.itemIdx; } set { this.itemIdx = value; } }
    private string[] spNames = new string[]{"easy","sunglass","item_hammer","item_shuffle","item_goldfinger","hint","time5"};

    void Start()
    {
        parent = Target.GetComponent<GameItemShopPopup>();

        // Text keys come in title/help pairs, so ItemIdx 2 reads Text_12_15 and Text_12_16;
        // spNames below also limits ItemIdx to 0 through 6.
        textTitle.text = TextManager.Instance.GetText(TextTypeEnum.Text_12_11 + (ItemIdx * 2));
        textHelp.text = TextManager.Instance.GetText(TextTypeEnum.Text_12_12 + (ItemIdx * 2));
        spIcon.sprite = parent.GetSpriteCard(spNames[ItemIdx]);
        spIcon.SetNativeSize();

        // Field 0 is the count, field 3 the price, and field 1 picks the currency icon, 0 giving
        // jem_s; the other three lists need at least spIcons.Count entries.
        for (int i = 0; i < spIcons.Count; i++)
        {
            lbItemCounts[i].text = string.Format("{0}", itemShopInfo[ItemIdx, i, 0]);
            lbItemMoneys[i].text = string.Format("{0}", itemShopInfo[ItemIdx, i, 3]);
            imgIcon[i].sprite = parent.GetSpriteCard(itemShopInfo[ItemIdx, i, 1] == 0 ? "jem_s" : "coin_s");
            spIcons[i].sprite = parent.GetSpriteCard(spNames[ItemIdx]);
            spIcons[i].SetNativeSize();
            imgIcon[i].SetNativeSize();
        }
    }

    public void OnClickBtnBuy(int subIdx)
    {
        parent.OnClickBtnBuy(ItemIdx, subIdx);
    }
}
