/*
 * Renders one mail entry from GameDataManager's mail list at PresentIdx when the row starts, then
 * sizes the count badge to its text once layout has run. Item sprites come from the
 * PresentBoxPopup on Target, and claiming is passed back to Target by message.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

using System.Collections.Generic;

public class PresentListItem : MonoBehaviour
{
    [HideInInspector]
    public GameObject Target;
    public RectTransform bgRectTransform;

    public Text textNum;
    public Image imgIcon;
    public Text textName;
    public Text textHelp;
    public Text textTime;
    public Text textButton;

    private int presentIdx;
    public int PresentIdx { get { return this.presentIdx; } set { this.presentIdx = value; } }

    private PresentBoxPopup parent;

    void Start()
    {
        parent = Target.GetComponent<PresentBoxPopup>();
        NetMailListData data = GameDataManager.Instance.GetNetMailListData();

        // Rows whose index is outside the list keep their default texts but still get the button
        // label and the resizing below.
        if (data != null && data.Cnt > PresentIdx)
        {
            Dictionary<string, object> item = data.mails[PresentIdx];

            // type  
            // 80 by_star
            // 97,98,99 open map
            int type = (int)item["type"];

            // 별 선물
            if (type == 80)
            {
                // The star and stage-open types use hard-coded labels and leave the icon as set in
                // the scene; cnt fills both the badge and the help text.
                textNum.text = string.Format("{0}", item["cnt"]);
                textName.text = "별 선물";
                textHelp.text = string.Format("별을 {0}개 받았습니다.", item["cnt"]);
                textTime.text = csTimeUtil.GetRemainTime(string.Format("{0}", item["exp_time"]));
            }
            // stage open
            else if (type == 97)
            {
                textNum.text = string.Format("{0}", item["cnt"]);
                textName.text = "스테이지 오픈";
                textHelp.text = string.Format("리얼월드 {0} 스테이지까지 오픈 됩니다.", item["cnt"]);
                textTime.text = csTimeUtil.GetRemainTime(string.Format("{0}", item["exp_time"]));
            }
            else if (type == 98)
            {
                textNum.text = string.Format("{0}", item["cnt"]);
                textName.text = "스테이지 오픈";
                textHelp.text = string.Format("다크월드 {0} 스테이지까지 오픈 됩니다.", item["cnt"]);
                textTime.text = csTimeUtil.GetRemainTime(string.Format("{0}", item["exp_time"]));
            }
            else if (type == 99)
            {
                textNum.text = string.Format("{0}", item["cnt"]);
                textName.text = "스테이지 오픈";
                textHelp.text = string.Format("{0} 스테이지까지 오픈 됩니다.", item["cnt"]);
                textTime.text = csTimeUtil.GetRemainTime(string.Format("{0}", item["exp_time"]));
            }
            else
            {
                // item.
                MailType itemType = (MailType)type;

                // Every other type is treated as a MailType item; its name uses the same
                // Text_17_14 + type key as the reward list and is inserted with cnt into the
                // Text_13_2 template.
                imgIcon.sprite = parent.GetSpriteItem(itemType);

                textNum.text = string.Format("{0}", item["cnt"]);
                textName.text = TextManager.Instance.GetText(TextTypeEnum.Text_13_1);
                textHelp.text = string.Format(TextManager.Instance.GetText(TextTypeEnum.Text_13_2), TextManager.Instance.GetText(TextTypeEnum.Text_17_14 + (int)itemType), item["cnt"]);
                textTime.text = csTimeUtil.GetRemainTime(string.Format("{0}", item["exp_time"]));

                imgIcon.SetNativeSize();
            }
        }

        textButton.text = TextManager.Instance.GetText(TextTypeEnum.Text_13_12);

        // 옆에 버튼 위치 변화 시키기.
        StartCoroutine(SetGridWidth());
    }

    public IEnumerator SetGridWidth()
    {
        // Waiting for end of frame lets layout size textNum first; the background then becomes
        // text width plus 20 by 30, so a 36-wide count gives 56 by 30.
        yield return new WaitForEndOfFrame();
        RectTransform textRTransform = textNum.gameObject.GetComponent<RectTransform>();
        Vector2 textSize = textRTransform.sizeDelta;

        Vector2 dimension = bgRectTransform.sizeDelta;
        dimension.x = textSize.x + 20f;
        dimension.y = 30f;
        bgRectTransform.sizeDelta = dimension;
        bgRectTransform.anchoredPosition = new Vector2(0, 0);
    }

    public void OnClickBtnRecvPresent()
    {
        // SendMessage with DontRequireReceiver calls OnClickBtnRecvPresent on Target's components
        // with PresentIdx, with no error if none has that method.
        if (Target != null)
            Target.SendMessage("OnClickBtnRecvPresent", PresentIdx, SendMessageOptions.DontRequireReceiver);
    }

}
