/*
 * Drives the Halloween event menu. Start sizes the canvas to a 640-wide layout, sets the play mode
 * to Halloween, switches off item toggles with no stock, fills the labels and requests map info.
 * The info reply stores the event's remaining seconds in es and chains a rank request. The rank
 * reply fills the rank, score and countdown through Refresh. Update counts es down and calls
 * Refresh(null) once it crosses zero, which shows the waiting-for-tally state. Pressing start
 * drops a heart tween, spends a heart and any toggled items after a short delay, then loads the
 * GameTip scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System.Security.Cryptography;

public class HalloweenMenuController : BaseController
{
    public Image imgRank;
    public Text textWaitTime;
    public Text textGameTip;
    public Text textMyRankTitle;
    public Text textMyNick;
    public Text textMyRank;
    public Text textScoreTitle;
    public Text textMyScore;
    public Text textBtnRank;
    public Text textItemHelp;
    public Text textStart;
    public Text textItem1;
    public Text textItem2;
    public Text textItem3;

    /// <summary>
    /// Index 0, 1 and 2 of spBadges, imgPlus, lbBageNames and lbItemCnts follow the itemTypes
    /// order: Easy, Glass, PlusTime.
    /// </summary>
    public List<Image> spBadges;
    public List<Image> imgPlus;
    public List<Text> lbBageNames;
    public List<Text> lbItemCnts;

    public Sprite spItemUse;
    public Sprite spItemBuy;

    /// <summary>
    /// Start hides every group. Refresh shows all of them once rank data arrives, and hides all but
    /// the last while waiting for the tally. Group 3 is the heart's target and the parent of the
    /// destroy effect, so the list needs at least four entries.
    /// </summary>
    public List<GameObject> objGroups;

    public iTweenMove imgHeart;

    private ItemType[] itemTypes = new ItemType[] { ItemType.Easy, ItemType.Glass, ItemType.PlusTime };

    private int ws = 0;
    /// <summary>
    /// Starts as the screen height in pixels. Start rescales it to the height of a 640-wide layout,
    /// and OnClickStart uses it to work out how far the heart drops.
    /// </summary>
    private float height = Screen.height;
    /// <summary>
    /// Set while the heart tween and the game start are running, so repeated start taps are
    /// ignored. It is cleared only when spending the heart fails.
    /// </summary>
    private bool isTouchLock = false; 

    public RectTransform rectTransform;
    // 그림이미지 조각
    private Sprite[] sprites;

    protected override void Awake() {
        base.Awake();
        // The heart stays hidden until start is pressed with at least one heart.
        imgHeart.gameObject.SetActive(false);
    }

    protected override void Start() {
        base.Start();

        PopupManager.Instance.ShowMyInfo(true);

        sprites = Resources.LoadAll<Sprite>("_Sprites/Halloween");
       
        // 해상도 별 높이값
        height = height / Screen.width * 640;
        Vector2 size = rectTransform.sizeDelta;
        size.x = 640.0f;
        size.y = height;

        rectTransform.sizeDelta = size;
        rectTransform.anchoredPosition = new Vector2(0.0f, 0.0f);

        // Set here so that GameTipController later loads the HalloweenGame scene.
        GameDataManager.Instance.GamePlayMode = GamePlayMode.HalloweenMode;

        PopupManager.Instance.HideCloudScreenEvent();

        // 쉬움모드
        if (GameDataManager.Instance.GetItemCnt(ItemType.Easy) == 0)
            GameDataManager.Instance.IsEasyMode = false;
        // 돋보기
        if (GameDataManager.Instance.GetItemCnt(ItemType.Glass) == 0)
            GameDataManager.Instance.UseGlasses = false;
        // 시간추가
        if (GameDataManager.Instance.GetItemCnt(ItemType.PlusTime) == 0)
            GameDataManager.Instance.UsePlusTime = false;
       
        textItem1.text = TextManager.Instance.GetText(TextTypeEnum.Text_2_2);
        textItem2.text = TextManager.Instance.GetText(TextTypeEnum.Text_2_4);
        textItem3.text = TextManager.Instance.GetText(TextTypeEnum.Text_2_14);

        textGameTip.text = TextManager.Instance.GetText(TextTypeEnum.Text_17_5);
        textMyRankTitle.text = TextManager.Instance.GetText(TextTypeEnum.Text_17_6);
        textMyNick.text = GameDataManager.Instance.UserNick;
        textScoreTitle.text = TextManager.Instance.GetText(TextTypeEnum.Text_17_7);
        textItemHelp.text = TextManager.Instance.GetText(TextTypeEnum.Text_3_4);
        textStart.text = TextManager.Instance.GetText(TextTypeEnum.Text_3_9);
        textBtnRank.text = TextManager.Instance.GetText(TextTypeEnum.Text_17_8);

        // Hidden until the rank reply arrives and Refresh shows them again.
        for (int i = 0; i < objGroups.Count; i++) {
            objGroups[i].SetActive(false);
        }

        // Badges are drawn from local stock first. The network chain then fills the rank area.
        RefreshShopData();
        RequestMapInfo();
    }

    // Update is called once per frame
    protected override void Update () {

        base.Update();

        // es stays 0 until the info reply arrives, so nothing counts down before then. Once it
        // drops to zero or below it stays negative, so Refresh(null) runs only once.
        if (this.es > 0f) {

            this.es -= Time.deltaTime;

            if (this.es <= 0f) {
                this.Refresh(null);
            }
        }
    }

    #region 버튼 이벤트

    public void OnClickBack() {
        SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
        GameDataManager.Instance.GamePlayMode = GamePlayMode.StroyMode;
        GameDataManager.Instance.MenuType = MenuCreateType.Init;
        PopupManager.Instance.ShowCloudScreenEvent("Menu");
    }

    // 순위정보 갱신
    public void Refresh(Dictionary<string, object> dic) {
        // The countdown and rank are shown only when time remains and rank data came with the
        // call. A null dic, as sent from Update, or an ended event shows the tally-wait text
        // instead.
        if (this.es > 0f && dic != null) {
            string text = TextManager.Instance.GetText(TextTypeEnum.Text_17_1);
            int minute = 60;
            int hour = 60 * minute;
            int day = 24 * hour;
            // Splits the seconds into whole days, hours and minutes. For es = 93784: days = 1,
            // hours = 7384 / 3600 = 2, minutes = 184 / 60 = 3. Larger units are shown only when
            // nonzero, and under a minute still shows 1 minute.
            int secondsLeft = (int)this.es;
            int days = secondsLeft / day;
            int hours = secondsLeft % day / hour;
            int minutes = secondsLeft % day % hour / minute;

            if (days > 0) {
                text = text + " " + string.Format(TextManager.Instance.GetText(TextTypeEnum.Text_17_2), days);
                text = text + " " + string.Format(TextManager.Instance.GetText(TextTypeEnum.Text_17_3), hours);
                text = text + " " + string.Format(TextManager.Instance.GetText(TextTypeEnum.Text_17_4), minutes);
            }
            else if (hours > 0) {
                text = text + " " + string.Format(TextManager.Instance.GetText(TextTypeEnum.Text_17_3), hours);
                text = text + " " + string.Format(TextManager.Instance.GetText(TextTypeEnum.Text_17_4), minutes);
            }
            else if (minutes > 0) {
                text = text + " " + string.Format(TextManager.Instance.GetText(TextTypeEnum.Text_17_4), minutes);
            }
            else {
                text = text + " " + string.Format(TextManager.Instance.GetText(TextTypeEnum.Text_17_4), 1);
            }

            this.textWaitTime.text = text;

            // The rank reply must hold a "me" dictionary with an int "rnk". A missing key or a
            // different type throws here.
            Dictionary<string, object> me = (Dictionary<string, object>)dic["me"];
            int rank = (int)me["rnk"];

            textMyRank.text = string.Empty;
            // Ranks 1 to 3 get their own sprites with no number. Any other rank, including 0 or
            // below, gets the skeleton sprite with the number written beside it.
            if (rank == 1) {
                imgRank.sprite = GetSprite("rank1");
            }
            else if (rank == 2) {
                imgRank.sprite = GetSprite("rank2");
            }
            else if (rank == 3) {
                imgRank.sprite = GetSprite("rank3");
            }
            else {
                imgRank.sprite = GetSprite("rank_skel");
                this.textMyRank.text = string.Empty + rank;
            }
            // A rank of 0 or below shows "--" for both score and rank. Otherwise "scr" is cast to
            // string, so it must arrive as text.
            if (rank > 0) {
                this.textMyScore.text = (string)me["scr"];
            }
            else {
                this.textMyScore.text = "--";
                this.textMyRank.text = "--";
            }

            // Resizes the image to the sprite chosen above, since the rank sprites are used at
            // their own sizes.
            this.imgRank.SetNativeSize();

            for (int i = 0; i < objGroups.Count; i++) {
                objGroups[i].SetActive(true);
            }
        }
        else {
            this.textWaitTime.text = TextManager.Instance.GetText(TextTypeEnum.Text_17_10);

            // The loop stops one short of the end, so the last group keeps whatever state it had.
            for (int i = 0; i < objGroups.Count-1; i++) {
                objGroups[i].SetActive(false);
            }
        }
    }

    public void OnClickBtnShop() {
        SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
        PopupManager.Instance.ShowItemShop(ItemType.Easy, this.gameObject);
    }

    /// <summary>
    /// With stock, the tap flips the toggle and redraws the badges. Without stock, it opens the
    /// shop for that item instead. The two buttons below follow the same pattern.
    /// </summary>
    public void OnClickBtnEasyMode() {
        SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
        if (GameDataManager.Instance.GetItemCnt(ItemType.Easy) > 0) {
            GameDataManager.Instance.IsEasyMode ^= true;
            this.RefreshShopData();
        }
        else
            PopupManager.Instance.ShowItemShop(ItemType.Easy, this.gameObject);
    }

    public void OnClickBtnGlassMode() {
        SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
        if (GameDataManager.Instance.GetItemCnt(ItemType.Glass) > 0) {
            GameDataManager.Instance.UseGlasses ^= true;
            this.RefreshShopData();
        }
        else
            PopupManager.Instance.ShowItemShop(ItemType.Glass, this.gameObject);
    }

    public void OnClickBtnPlusTime() {
        SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
        if (GameDataManager.Instance.GetItemCnt(ItemType.PlusTime) > 0) {
            GameDataManager.Instance.UsePlusTime ^= true;
            this.RefreshShopData();
        }
        else
            PopupManager.Instance.ShowItemShop(ItemType.PlusTime, this.gameObject);
    }

    public void OnClickRankPopup() {
        PopupManager.Instance.ShowHalloweenRankPopup();
    }

    /// <summary>
    /// An owned item shows the use sprite and an on or off label according to its toggle. An item
    /// with no stock shows the buy sprite and the buy label.
    /// </summary>
    void RefreshShopData() {

        int star = GameDataManager.Instance.getStar(GameDataManager.Instance.MapIdx);

        if (GameDataManager.Instance.GetItemCnt(ItemType.Easy) > 0) {
            spBadges[0].sprite = GameDataManager.Instance.IsEasyMode ? spItemUse : spItemBuy;
            lbBageNames[0].text = GameDataManager.Instance.IsEasyMode ? TextManager.Instance.GetText(TextTypeEnum.Text_3_5) : TextManager.Instance.GetText(TextTypeEnum.Text_3_6);
        }
        else {
            spBadges[0].sprite = spItemBuy;
            lbBageNames[0].text = TextManager.Instance.GetText(TextTypeEnum.Text_3_7);
        }

        if (GameDataManager.Instance.GetItemCnt(ItemType.Glass) > 0) {
            spBadges[1].sprite = GameDataManager.Instance.UseGlasses ? spItemUse : spItemBuy;
            lbBageNames[1].text = GameDataManager.Instance.UseGlasses ? TextManager.Instance.GetText(TextTypeEnum.Text_3_5) : TextManager.Instance.GetText(TextTypeEnum.Text_3_6);
        }
        else {
            spBadges[1].sprite = spItemBuy;
            lbBageNames[1].text = TextManager.Instance.GetText(TextTypeEnum.Text_3_7);
        }

        if (GameDataManager.Instance.GetItemCnt(ItemType.PlusTime) > 0) {
            spBadges[2].sprite = GameDataManager.Instance.UsePlusTime ? spItemUse : spItemBuy;
            lbBageNames[2].text = GameDataManager.Instance.UsePlusTime ? TextManager.Instance.GetText(TextTypeEnum.Text_3_5) : TextManager.Instance.GetText(TextTypeEnum.Text_3_6);
        }
        else {
            spBadges[2].sprite = spItemBuy;
            lbBageNames[2].text = TextManager.Instance.GetText(TextTypeEnum.Text_3_7);
        }

        // The same i indexes lbItemCnts, itemTypes and imgPlus, so lbItemCnts must not hold more
        // than three entries or more than imgPlus. A count of zero shows no number and shows the
        // plus icon.
        for (int i = 0; i < lbItemCnts.Count; i++) {
            int cnt = GameDataManager.Instance.GetItemCnt(itemTypes[i]);

            if (cnt > 0)
                lbItemCnts[i].text = string.Format("{0}", GameDataManager.Instance.GetItemCnt(itemTypes[i]));
            else
                lbItemCnts[i].text = string.Empty;

            imgPlus[i].gameObject.SetActive(cnt == 0);
        }


    }

    public void OnClickStart() {

        SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);

        // A negative es means the countdown has passed zero, so the start is refused with the
        // tally-wait message. The initial es of 0 does not block.
        if (this.es < 0f) {
            // 점수집계 대기중입니다.
            PopupManager.Instance.ShowConfirmPopup(TextManager.Instance.GetText(TextTypeEnum.Text_17_10), string.Empty, null);
            return;
        }

        if (isTouchLock) return;

        if (GameDataManager.Instance.HeartCount > 0) {
            isTouchLock = true;

            imgHeart.gameObject.SetActive(true);

            csDebug.d("height : " + height + " / " + objGroups[3].transform.localPosition.y);
            // Moves the heart down by height minus group 3's local y, and passes this object with
            // the name FinishiTweenMove to continue the sequence. Music stops at once.
            imgHeart.Move(0, -(height - objGroups[3].transform.localPosition.y), this.gameObject, "FinishiTweenMove");
            SoundManager.Instance.Stop();
        }
        else {
            PopupManager.Instance.ShowConfirmPopup(TextManager.Instance.GetText(TextTypeEnum.Text_3_10), "OnFunctionBuyHeart", this.gameObject);
        }
    }

    /// <summary>
    /// Popup callback: only a yes answer opens the shop.
    /// </summary>
    public void OnFunctionBuyHeart(bool isOk) {
        if (isOk)
            PopupManager.Instance.ShowBaseShop(0);
    }

    public void FinishiTweenMove() {
        imgHeart.gameObject.SetActive(false);

        SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_22);
        // The destroy effect is parented to group 3 with its local position and scale reset, so it
        // appears at that group's centre at normal size.
        GameObject obj = Instantiate(Resources.Load("_Prefabs/Effect/pfDestroy"), Vector3.zero, Quaternion.identity) as GameObject;
        obj.transform.SetParent(objGroups[3].transform);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;

        StartCoroutine(StartGame(0.7f));

    }

    IEnumerator StartGame(float delay) {
        yield return new WaitForSeconds(delay);

        // The heart is spent only after the delay. If UseHeart returns false, the lock is released
        // so the player can try again. The glass item is charged only when IsGlassOn is false.
        bool gameStart = GameDataManager.Instance.UseHeart();
        if (gameStart) {

            if (GameDataManager.Instance.IsEasyMode)
                GameDataManager.Instance.UseItem(ItemType.Easy, 1);

            if (GameDataManager.Instance.UseGlasses) {
                if (!GameDataManager.Instance.IsGlassOn)
                    GameDataManager.Instance.UseItem(ItemType.Glass, 1);
            }

            if (GameDataManager.Instance.UsePlusTime)
                GameDataManager.Instance.UseItem(ItemType.PlusTime, 1);

            // Map index, timer mode and rank data are set and saved before popups are cleared and
            // the scene changes.
            GameDataManager.Instance.MapIdx = 0;

            GameDataManager.Instance.IsTimerMode = true;
            GameDataManager.Instance.SetRankData(null);

            GameDataManager.Instance.SaveGameData();

            PopupManager.Instance.HideMyInfo();

            PopupManager.Instance.DestroyAllPopup();
            // Goes through the GameTip scene, which loads HalloweenGame because of the play mode
            // set in Start.
            SceneManager.LoadScene("GameTip");
            SoundManager.Instance.Stop();
        }
        else {
            isTouchLock = false;
        }
    }

    #endregion

    /// <summary>
    /// Seconds left in the event, taken from "es" in the info reply. Update counts it down, and
    /// Refresh and OnClickStart read it.
    /// </summary>
    float es = 0;

    /// <summary>
    /// The progress overlay shown here is hidden only by the rank reply or by RecvFail. Both
    /// requests serialize the user id to JSON, encrypt it, and send it under "data" with enc = 1
    /// inside a "jsonData" parameter.
    /// </summary>
    void RequestMapInfo() {
        PopupManager.Instance.ShowProgress();

        csNetworkManager.Instance.ClearParam();

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("enc", 1);

        Dictionary<string, object> dicData = new Dictionary<string, object>();
        dicData.Add("id", GameDataManager.Instance.UserId);

        string data = JsonFx.Json.JsonWriter.Serialize(dicData);
        dic.Add("data", csNetworkManager.Instance.Encrypt(data));

        string jsonData = JsonFx.Json.JsonWriter.Serialize(dic);

        csNetworkManager.Instance.AddParam("jsonData", jsonData);
        csNetworkManager.Instance.Request(RequestType._spd_info, gameObject, string.Empty);
    }

    void RequestRank() {
        csNetworkManager.Instance.ClearParam();

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("enc", 1);

        Dictionary<string, object> dicData = new Dictionary<string, object>();
        dicData.Add("id", GameDataManager.Instance.UserId);

        string data = JsonFx.Json.JsonWriter.Serialize(dicData);
        dic.Add("data", csNetworkManager.Instance.Encrypt(data));

        string jsonData = JsonFx.Json.JsonWriter.Serialize(dic);

        csNetworkManager.Instance.AddParam("jsonData", jsonData);
        csNetworkManager.Instance.Request(RequestType._spd_rnk, gameObject, string.Empty);
    }

    public void RecvSuccess(Dictionary<string, object> dic) {
        // Which reply this is comes from the network manager's current request type, not from the
        // payload.
        RequestType requestType = csNetworkManager.Instance.Type;

        if (requestType == RequestType._spd_info) {

            // The info reply must carry int "ws" and "es", a string "info" and a string array
            // "map". The casts throw otherwise.
            ws = (int)dic["ws"];
            es = (int)dic["es"];

            GameDataManager.Instance.SetMapInfoData((string)dic["info"]);
            GameDataManager.Instance.MapIds = (string[])dic["map"];

            // The rank request is sent only after the map info has been stored.
            RequestRank();
        }
        else if (requestType == RequestType._spd_rnk) {

            GameDataManager.Instance.SetNetHalloweenRankListData(dic);

            Refresh(dic);
            PopupManager.Instance.HideProgress();
        }
    }

    /// <summary>
    /// Logs the error and removes the overlay. No retry is made, so the rank area stays hidden.
    /// </summary>
    public void RecvFail(Dictionary<string, object> dic) {
        csDebug.d("Net Error [" + dic["error"] + "]");
        PopupManager.Instance.HideProgress();
    }



    /// <summary>
    /// 그림이미지 내에 있는 조각 이미지를 가져오는 함수.
    /// </summary>
    /// <param name="name">조각 이미지의 이름.</param>
    /// <returns>조각 이미지</returns>
    public Sprite GetSprite(string name) {
        // Linear search by exact name. It returns null when sprites is not loaded or no name
        // matches, which leaves imgRank with no sprite.
        if (sprites != null) {
            foreach (Sprite s in sprites) {
                if (s.name.Equals(name)) {
                    return s;
                }
            }
        }
        return null;
    }
}
