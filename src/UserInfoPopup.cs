/*
 * Shows the player's heart, diamond and gold counts and recharges hearts from elapsed time. Each
 * frame, Update draws a countdown to the next heart. When the interval is reached, ShowMyInfo
 * grants the hearts earned since the stored use time, persists them and refreshes the labels. Five
 * hearts is treated as full.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserInfoPopup : GameDefine {
    public GameObject objContainer;
    public GameObject objHeart;

    public Text lbHeartCnt;
    public Text lbDiaCnt;
    public Text lbGoldCnt;
    public Text labHeartHelp;

    private long useTime;

    // Use this for initialization
    void Start () {
        HideInfo ();
        ShowMyInfo ();
    }
	
    void Update () {
        DrawHeartChargeTime ();
    }

    public void ShowInfo(bool isFull) {
        objContainer.SetActive (true);
        objHeart.SetActive (isFull);
        ShowMyInfo ();
    }

    public void HideInfo() {
        objContainer.SetActive (false);
    }

    public void RefreshShopData() {
        lbHeartCnt.text = string.Format("{0}", GameDataManager.Instance.HeartCount);
        lbDiaCnt.text = string.Format("{0}", GameDataManager.Instance.DiaCount);
        lbGoldCnt.text = string.Format("{0}", GameDataManager.Instance.GoldCount);
    }

    public void ShowMyInfo() {
        CheckChargeHeart ();
        RefreshShopData ();
    }

    private void DrawHeartChargeTime() {
        if (5 > GameDataManager.Instance.HeartCount) {
            // Uses the cached useTime, which CheckChargeHeart refreshes.
            int elapsedTime = (int)(csTimeUtil.GetCurrentTime() - useTime);
            if (elapsedTime >= HEART_CHARGE_TIME) {
                ShowMyInfo ();
            }
            else {
                int time = HEART_CHARGE_TIME - elapsedTime;
                // time / 60 and time % 60 split the remainder into two-digit parts, so 125 shows
                // as 02:05.
                labHeartHelp.text = string.Format ("{0:D2}:{1:D2}", time / 60, time % 60);
            }
        }
        else {
            labHeartHelp.text = "MAX";
        }
    }

    /// <summary>
    /// Grants one heart per full interval since the stored use time and moves that time forward by
    /// whole intervals only, so partial progress carries over. For example, 2.5 intervals elapsed
    /// from 2 hearts gives 4 hearts and keeps the half interval counting. The result is capped at 5
    /// and saved.
    /// </summary>
    private void CheckChargeHeart () {
        useTime = GameDataManager.Instance.getUseHeartTime ();
        if (5 > GameDataManager.Instance.HeartCount) {
            int elapsedTime = (int)(csTimeUtil.GetCurrentTime() - useTime);
            if (elapsedTime >= HEART_CHARGE_TIME) {
                // 최대 하트 개수보다 많이 주지 못하게 한다.
                int count = elapsedTime / HEART_CHARGE_TIME;
                if (5 <= (GameDataManager.Instance.HeartCount + count)) {
                    GameDataManager.Instance.HeartCount = 5;
                }
                else {
                    GameDataManager.Instance.HeartCount += count;    
                }
                // 하트 사용 시간 재 설정
                GameDataManager.Instance.initUseHeartTime (useTime + (HEART_CHARGE_TIME * count));
                useTime = GameDataManager.Instance.getUseHeartTime ();
                GameDataManager.Instance.SaveGameData ();
            }
        }
    }

    public void OnClickHeartShop() {
        PopupManager.Instance.ShowBaseShop (SHOP_ITEM_TYPE.TYPE_HEART);
    }

    public void OnClickDiaShop() {
        PopupManager.Instance.ShowBaseShop (SHOP_ITEM_TYPE.TYPE_DIA);
    }

    public void OnClickGoldShop() {
        PopupManager.Instance.ShowBaseShop (SHOP_ITEM_TYPE.TYPE_GOLD);
    }
}
