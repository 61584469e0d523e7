/*
 * Fills one Halloween ranking row from a server rank entry when the row starts. Target must be set
 * beforehand to an object carrying HalloweenRankPopup, which supplies the rank sprites, and
 * RankItem supplies the nick, scr and rnk values.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

public class HalloweenRankListItem : MonoBehaviour
{
    [HideInInspector]
    public GameObject Target;

    public Image imgRank;

    public Text textRank;
    public Text textNick;
    public Text textTitle;
    public Text textScore;

    public Dictionary<string, object> RankItem = null;

    private int rankIdx;
    public int RankIdx { get { return this.rankIdx; } set { this.rankIdx = value; } }

    private HalloweenRankPopup parent;

    void Start()
    {
        parent = Target.GetComponent<HalloweenRankPopup>();
        if (RankItem != null)
        { 
            textNick.text = (string)RankItem["nick"];
            textTitle.text = TextManager.Instance.GetText(TextTypeEnum.Text_17_7);
            textScore.text = (string)RankItem["scr"];

            // The top three ranks show a medal sprite with empty rank text; any other rank, say 7,
            // uses the rank_skel sprite with "7" written over it.
            int rnk = (int)RankItem["rnk"];
            textRank.text = string.Empty;
            if (rnk == 1)
            {
                imgRank.sprite = parent.GetSprite("rank1");
            }
            else if (rnk == 2)
            {
                imgRank.sprite = parent.GetSprite("rank2");
            }
            else if (rnk == 3)
            {
                imgRank.sprite = parent.GetSprite("rank3");
            }
            else
            {
                imgRank.sprite = parent.GetSprite("rank_skel");
                textRank.text = "" + rnk;
            }
            imgRank.SetNativeSize();
        }
    }

}
