/*
 * Fills one Halloween reward row when it starts: the rank badge, the reward item's name and
 * sprite, and the reward count, all read from RankItem. Sprites come from the
 * HalloweenRankRwdPopup on Target, which must be set first.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

public class HalloweenRankRwdListItem : MonoBehaviour
{
    [HideInInspector]
    public GameObject Target;

    public Image imgRank;

    public Text textRank;
    public Text textItem;
    public Image imgItem;

    public Text textCnt;

    public Dictionary<string, object> RankItem = null;

    private int rankIdx;
    public int RankIdx { get { return this.rankIdx; } set { this.rankIdx = value; } }

    private HalloweenRankRwdPopup parent;

    void Start()
    {
        parent = Target.GetComponent<HalloweenRankRwdPopup>();
        if (RankItem != null)
        {
            // rank 처리
            string rnk = (string)RankItem["rnk"];
            textRank.text = string.Empty;
            // Unlike the ranking row, rnk arrives here as a string, so ranks are compared against
            // "1" to "3" and any other rank is shown as received.
            if (rnk.Equals("1"))
                imgRank.sprite = parent.GetSprite("rank1");
            else if (rnk.Equals("2"))
                imgRank.sprite = parent.GetSprite("rank2");
            else if (rnk.Equals("3"))
                imgRank.sprite = parent.GetSprite("rank3");
            else
            {
                imgRank.sprite = parent.GetSprite("rank_skel");
                textRank.text = rnk;
            }

            // 보상품 처리
            MailType type = (MailType)((int)RankItem["itm"]);
            // The item name key is offset from Text_17_14 by the MailType value, so type 3 reads
            // Text_17_14 + 3.
            textItem.text = TextManager.Instance.GetText(TextTypeEnum.Text_17_14 + (int)type);
            imgItem.sprite = parent.GetSpriteItem(type);

            // 보상 처리
            textCnt.text = (string)RankItem["cnt"];

            imgRank.SetNativeSize();
            imgItem.SetNativeSize();
        }
    }

}
