/*
 * Drives the stage map menu: on start it places the map and hero from GameDataManager state, may
 * play a stage-unlock sequence, and opens the next popup, while its buttons open shops, mail,
 * settings and mode switches. IsNewStageOpen acts as a lock that is set while the unlock coroutine
 * runs, and most button handlers return early until it clears. Starting a stage loads map data
 * from cache, or downloads the map info and then each map part in turn, before requesting the
 * stage ranking and opening the game start popup. Network replies reach RecvSuccess or RecvFail,
 * which branch on the request type held by csNetworkManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using JsonFx.Json;

public class MenuController : BaseController
{
    /// <summary>
    /// Set per scene; true hides the MyInfo panel in Start and makes the mode button switch back to
    /// story mode.
    /// </summary>
    public Boolean caveModeOn;

    public MapHeroController mapHeroCtr;
    public MapMainController mapMainCtr;

    // 메일 도착
    public GameObject objMailNewBadge;


    // first package
    public GameObject objFirstPackage;
    

    // ===========================================================
    // Awake
    // ===========================================================
    protected override void Awake()
    {
        base.Awake();
    }

    // ===========================================================
    // Use this for initialization
    // ===========================================================
    protected override void Start()
    {
        base.Start();

        // The map scrolls freely unless the unlock branch below locks it; ShowNextStageOpen
        // releases it at its end.
        mapMainCtr.ScrollLock(false);

        if (caveModeOn)
            PopupManager.Instance.ShowMyInfo(false);
        else
            PopupManager.Instance.ShowMyInfo(true);

        // 스테이지가 갈일 때.
        if (GameDataManager.Instance.IsNewStageOpen)
        {
            // The hero first stands on MapIdx, the stage just played; the coroutine later moves it
            // to PlayStage.
            mapHeroCtr.InitHeroPosition(GameDataManager.Instance.MapIdx);

            // 입장이 새로운 스테이지 이면 
            if (GameDataManager.Instance.PlayStage >= GameDataManager.Instance.MAX_ICON_CNT)
            {
                GameDataManager.Instance.IsNewStageOpen = false;
                PopupManager.Instance.ShowConfirmPopup(TextManager.Instance.GetConfirm(ConfirmTypeEnum.Confirm_8), string.Empty, null);
            }
            else
            {
                mapMainCtr.ScrollLock(true);

                // After Next, MapIdx moves one ahead and is clamped; with MAX_ICON_CNT 100, MapIdx
                // 99 becomes 100 and is pulled back to 99.
                if (GameDataManager.Instance.MenuType.Equals(MenuCreateType.Next))
                {
                    GameDataManager.Instance.MapIdx++;
                    if (GameDataManager.Instance.MapIdx >= GameDataManager.Instance.MAX_ICON_CNT)
                        GameDataManager.Instance.MapIdx = GameDataManager.Instance.MAX_ICON_CNT - 1;
                }

                StartCoroutine(ShowNextStageOpen());
            }
            // Runs after the increment, so after Next the map shows the advanced index.
            mapMainCtr.InitMapPosition(GameDataManager.Instance.MapIdx);
        }
        else
        {
            // 스테이지가 갈일 없을 때
            int map_idx = 0;
            // Init centres on PlayStage, Next advances MapIdx as above, and any other type, such
            // as a retry after game over, keeps MapIdx.
            if (GameDataManager.Instance.MenuType.Equals(MenuCreateType.Init))
            {
                map_idx = GameDataManager.Instance.PlayStage;
            }
            else if (GameDataManager.Instance.MenuType.Equals(MenuCreateType.Next))
            {
                GameDataManager.Instance.MapIdx++;
                if (GameDataManager.Instance.MapIdx >= GameDataManager.Instance.MAX_ICON_CNT)
                    GameDataManager.Instance.MapIdx = GameDataManager.Instance.MAX_ICON_CNT - 1;
                map_idx = GameDataManager.Instance.MapIdx;
            }
            else
            {
                // game over 로 일때. 다시하기
                map_idx = GameDataManager.Instance.MapIdx;
            }

            // safety
            if (map_idx >= GameDataManager.Instance.MAX_ICON_CNT)
                map_idx = GameDataManager.Instance.MAX_ICON_CNT - 1;

            // map_idx is clamped above because PlayStage can reach MAX_ICON_CNT, as the hero check
            // below also allows.
            mapMainCtr.InitMapPosition(map_idx);

            // The hero uses the same clamp, so PlayStage at or beyond MAX_ICON_CNT puts it on the
            // last icon, MAX_ICON_CNT - 1.
            if (GameDataManager.Instance.PlayStage >= GameDataManager.Instance.MAX_ICON_CNT)
                mapHeroCtr.InitHeroPosition(GameDataManager.Instance.MAX_ICON_CNT - 1);
            else
                mapHeroCtr.InitHeroPosition(GameDataManager.Instance.PlayStage);

            

            // Only this branch opens the start popup directly; in the unlock branch the coroutine
            // may call it after the animation.
            ShowStartGamePopup();
        }

        CheckFirstPackage();
        
        // The badge reflects MailCount at scene start and is hidden again when the mail button is
        // pressed.
        objMailNewBadge.SetActive((GameDataManager.Instance.MailCount > 0) ? true : false);

        SoundManager.Instance.ResumeBGM(SoundBType.PS_BGM_01);

        // 하늘로 날아가는거 가리기.
        PopupManager.Instance.HideCloudScreenEvent();
    }

    protected override void Update()
    {
        base.Update();

        // On Android the back button arrives as KeyCode.Escape; other platforms ignore it here.
        if (Application.platform.Equals(RuntimePlatform.Android) && Input.GetKeyUp(KeyCode.Escape))
            ShowDestroyPopup();
    }

    // ===========================================================
    // Input &  Destroy ( 뒤로 가기 )h
    // ===========================================================
    private void ShowDestroyPopup()
    {
        // The quit prompt is skipped while the unlock sequence runs or PopupManager reports a
        // touch lock.
        if (GameDataManager.Instance.IsNewStageOpen)
            return;

        if (PopupManager.Instance.IsTouchLock) return;
        // The confirm popup receives the callback name "OnDestroyApp" and this object, so that
        // method name and this string must stay matched.
        PopupManager.Instance.ShowConfirmPopup(TextManager.Instance.GetConfirm(ConfirmTypeEnum.Confirm_10), "OnDestroyApp", this.gameObject);
    }

    // ===========================================================
    // Util 
    // ===========================================================
    public void OnDestroyApp(bool isOk)
    {
        if (isOk) Application.Quit();
    }

    /// <summary>
    /// Retry and Next go straight into StartGame for MapIdx. Init in cave mode shows the gray info
    /// popup; in other modes one popup is offered only while IsPackageShow is false: the Halloween
    /// popup when HalloweenModeYN is "Y", otherwise the first package popup if it is not yet
    /// bought.
    /// </summary>
    private void ShowStartGamePopup()
    {
        if (GameDataManager.Instance.MenuType.Equals(MenuCreateType.Retry) || GameDataManager.Instance.MenuType.Equals(MenuCreateType.Next))
        {
            StartGame(GameDataManager.Instance.MapIdx);
        }
        else if (GameDataManager.Instance.MenuType.Equals(MenuCreateType.Init))
        {
            if (GameDataManager.Instance.GamePlayMode.Equals(GamePlayMode.StroyCaveMode))
            {
                PopupManager.Instance.ShowGrayInfoPopup();
            }
            else
            {
                if (!GameDataManager.Instance.IsPackageShow)
                {
                    GameDataManager.Instance.IsPackageShow = true;

                    if (GameDataManager.Instance.HalloweenModeYN.Equals("Y"))
                    {
                        // Clearing the flag keeps this popup from repeating on a later Init.
                        GameDataManager.Instance.HalloweenModeYN = string.Empty;
                        PopupManager.Instance.ShowHalloweenOpenPopup();
                    }
                    else
                    {
                        // 스테이지 오픈이 안되서 별도로 popup 처리.
                        if (!GameDataManager.Instance.IsBuyFirstPackage)
                            PopupManager.Instance.ShowFirstPackagePopup(this.gameObject);
                    }
                }
                
            }
        }
    }

    public void CheckFirstPackage()
    {
        objFirstPackage.SetActive(GameDataManager.Instance.IsBuyFirstPackage ? false : true);
    }

    /// <summary>
    /// Callback named in ShowReviewPopup below; isOk records the review and opens the store page,
    /// otherwise the skip is recorded in csPlayerPrefs.
    /// </summary>
    public void OnPressReview(bool isOk)
    {
        if (isOk)
        {
            csPlayerPrefs.WriteReview();
            Application.OpenURL("market://details?id=com.example.mahjong");
        }
        else
        {
            csPlayerPrefs.SkipReview();
        }
    }

    /// <summary>
    /// Timeline: 0.2 s, hide hero, 2.3 s, move hero to PlayStage, one frame, show hero, 1 s, then
    /// choose the follow-up popup; about 3.5 s in all, during which IsNewStageOpen blocks most
    /// buttons.
    /// </summary>
    private IEnumerator ShowNextStageOpen()
    {
        yield return new WaitForSeconds(0.2f);

        mapHeroCtr.HideChar();

        yield return new WaitForSeconds(2.3f);

        mapHeroCtr.InitHeroPosition(GameDataManager.Instance.PlayStage);

        yield return null;

        mapHeroCtr.ShowChar();

        yield return new WaitForSeconds(1f);
        // The treasure shop opens on stage 10 in story mode and 20 in cave mode; any other mode
        // keeps 10.
        int treasureStage = 10;

        if (GameDataManager.Instance.GamePlayMode.Equals(GamePlayMode.StroyMode))
            treasureStage = 10;
        else if (GameDataManager.Instance.GamePlayMode.Equals(GamePlayMode.StroyCaveMode))
            treasureStage = 20;

        if (GameDataManager.Instance.PlayStage == treasureStage)
        {
            PopupManager.Instance.ShowTreasureShop(this.gameObject);
        }
        else
        {
            if (GameDataManager.Instance.GamePlayMode.Equals(GamePlayMode.StroyMode))
            {
                
                // In story mode the review prompt is offered when PlayStage ends in 9, such as 19
                // or 29, and csPlayerPrefs allows it; otherwise the start popup follows as usual.
                if ((GameDataManager.Instance.PlayStage % 10 == 9) && csPlayerPrefs.IsShowReview())
                    PopupManager.Instance.ShowReviewPopup("OnPressReview", this.gameObject);
                else
                    ShowStartGamePopup();
            }
            else
            {
                ShowStartGamePopup();
            }
        }
        
        // Unlocking happens right after the chosen popup opens, without waiting for it to close;
        // the treasure and review branches do not call ShowStartGamePopup.
        mapMainCtr.ScrollLock(false);

        GameDataManager.Instance.IsNewStageOpen = false;
    }

    // ===========================================================
    // Click Event
    // ===========================================================
    public void BtnBack()
    {
        // Leaving is blocked during the unlock sequence; the MyInfo panel shown in Start is hidden
        // as the scene is left.
        if (GameDataManager.Instance.IsNewStageOpen)
            return;

        SceneManager.LoadScene("Main");
        PopupManager.Instance.HideMyInfo();
    }
    

	public void OnClickHalloween()
	{
        if (GameDataManager.Instance.IsNewStageOpen)
            return;

        SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
        // Uses the same cloud screen call that OnClickChangeMode makes with "Menu" and "MenuCave";
        // Start hides the cloud screen again.
        PopupManager.Instance.ShowCloudScreenEvent("HalloweenMenu");
	}

    /// <summary>
    /// Unlike the other buttons, this one is not blocked while IsNewStageOpen is set.
    /// </summary>
    public void OnClickBattle()
    {
        SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
        PopupManager.Instance.ShowBattleInfoPopup();
    }

    /// <summary>
    /// Both directions set MenuType to Init, so the next menu's Start centres on PlayStage;
    /// entering cave mode needs PlayStage of at least 40, otherwise a confirm message is shown.
    /// </summary>
    public void OnClickChangeMode()
    {
        if (GameDataManager.Instance.IsNewStageOpen)
            return;

        SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
        if (caveModeOn)
        {
            GameDataManager.Instance.GamePlayMode = GamePlayMode.StroyMode;
            GameDataManager.Instance.MenuType = MenuCreateType.Init;
            PopupManager.Instance.ShowCloudScreenEvent("Menu");
        }
        else
        {
            if (GameDataManager.Instance.PlayStage < 40)
            {
                PopupManager.Instance.ShowConfirmPopup(TextManager.Instance.GetConfirm(ConfirmTypeEnum.Confirm_22), string.Empty, null);
                return;
            }

            GameDataManager.Instance.GamePlayMode = GamePlayMode.StroyCaveMode;
            GameDataManager.Instance.MenuType = MenuCreateType.Init;
            PopupManager.Instance.ShowCloudScreenEvent("MenuCave");
        }
    }

    // 첫 번째 패키지
    public void OnClickBtnFirstPackage()
    {
        if (GameDataManager.Instance.IsNewStageOpen)
            return;

        SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
        PopupManager.Instance.ShowFirstPackagePopup(this.gameObject);
        
    }
    
    public void OnClickBtnSetting()
    {
        if (GameDataManager.Instance.IsNewStageOpen)
            return;

        SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
        PopupManager.Instance.ShowSettingPopup();
    }

    public void OnClickBtnStarShop()
    {
        if (GameDataManager.Instance.IsNewStageOpen)
            return;

        SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
        PopupManager.Instance.ShowStarShop(this.gameObject);
    }


    public void OnClickBtnItemShop()
    {
        if (GameDataManager.Instance.IsNewStageOpen)
            return;

        SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
        // The item shop always opens on ItemType.Easy.
        PopupManager.Instance.ShowItemShop(ItemType.Easy, this.gameObject);
    }

    public void OnClickBtnArchivement()
    {
    }

	public void OnClickBtnTreasure()
	{
		if (GameDataManager.Instance.IsNewStageOpen)
			return;

		// Plays no click sound, unlike the other shop buttons.
		PopupManager.Instance.ShowTreasureShop(this.gameObject);
	}

    public void OnClickBtnMail()
    {
        if (GameDataManager.Instance.IsNewStageOpen)
            return;

        SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
        RequestMailList();

        // The new-mail badge is hidden as soon as the request is sent, whatever the reply.
        objMailNewBadge.SetActive(false);
    }

    /// <summary>
    /// Callback from the gray lock popup in StartGame; OK runs the mode switch, which from a menu
    /// with caveModeOn set returns to story mode.
    /// </summary>
    public void OnFunctionGrayLockResult(bool isOk)
    {
        if (isOk)
        {
            OnClickChangeMode();
        }
    }
    
    public void StartGame(int idx)
    {
        // In cave mode, indices at or above PlayStageNormal are locked; the message shows the
        // 1-based stage, so idx 44 reads as 45.
        if (GameDataManager.Instance.GamePlayMode.Equals(GamePlayMode.StroyCaveMode) && idx >= GameDataManager.Instance.PlayStageNormal)
        {
            PopupManager.Instance.ShowGrayLockPopup(string.Format(TextManager.Instance.GetConfirm(ConfirmTypeEnum.Confirm_23), idx + 1), "OnFunctionGrayLockResult", this.gameObject);
            return;
        }

        PopupManager.Instance.ShowProgress();
        SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
        // MapIdx is set before loading because every later request and reply reads it instead of
        // idx.
        GameDataManager.Instance.MapIdx = idx;

        // check cache first.
        string lvl_data = MapDataManager.Instance.LoadMapInfoData(GameDataManager.Instance.MapIdx);
        // A cached map info string skips the download and goes straight to the rank request; an
        // empty one starts RequestMapInfo, whose replies chain through RecvSuccess.
        if (string.IsNullOrEmpty(lvl_data))
        {
            RequestMapInfo(GameDataManager.Instance.MapIdx);
        }
        else
        {
            GameDataManager.Instance.SetMapInfoData(lvl_data);
            RequestSearchStageRank(GameDataManager.Instance.MapIdx);
        }
    }

    /// <summary>
    /// Sends a mail to the user with a type from csRandom.getRandom(8) and a count one more than
    /// csRandom.getRandom(10).
    /// </summary>
    private void RequestMailAdd()
    {
        PopupManager.Instance.ShowProgress();
        csNetworkManager.Instance.ClearParam();

        // Each request uses the same envelope: the inner dictionary is serialized, encrypted and
        // stored as "data" next to "enc" 1, and the outer JSON is sent as the jsonData parameter
        // after ClearParam.
        Dictionary<string, object> encDic = new Dictionary<string, object>();
        encDic.Add("enc", 1);

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("id", GameDataManager.Instance.UserId);
        dic.Add("type", csRandom.getRandom(8));
        dic.Add("cnt", csRandom.getRandom(10) + 1);
        string sendData = JsonWriter.Serialize(dic);

        encDic.Add("data", csNetworkManager.Instance.Encrypt(sendData));
        string send = JsonWriter.Serialize(encDic);

        csNetworkManager.Instance.AddParam("jsonData", send);
        csNetworkManager.Instance.Request(RequestType._mail_add, this.gameObject, string.Empty);
    }

    private void RequestMailList()
    {
        PopupManager.Instance.ShowProgress();
        csNetworkManager.Instance.ClearParam();

        Dictionary<string, object> encDic = new Dictionary<string, object>();
        encDic.Add("enc", 1);

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("id", GameDataManager.Instance.UserId);
        string sendData = JsonWriter.Serialize(dic);

        encDic.Add("data", csNetworkManager.Instance.Encrypt(sendData));
        string send = JsonWriter.Serialize(encDic);

        csNetworkManager.Instance.AddParam("jsonData", send);
        csNetworkManager.Instance.Request(RequestType._mail_list, this.gameObject, string.Empty);
    }

    private void RequestSearchStageRank(int idx)
    {
        csNetworkManager.Instance.ClearParam();

        Dictionary<string, object> encDic = new Dictionary<string, object>();
        encDic.Add("enc", 1);

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("id", GameDataManager.Instance.UserId);
        // Levels are sent 1-based as idx + 1, with mode "2" for cave and "1" for any other mode.
        dic.Add("lvl", idx + 1);
        dic.Add("mode", GameDataManager.Instance.GamePlayMode == GamePlayMode.StroyCaveMode ? "2" : "1");
        string sendData = JsonWriter.Serialize(dic);

        encDic.Add("data", csNetworkManager.Instance.Encrypt(sendData));
        string send = JsonWriter.Serialize(encDic);

        csNetworkManager.Instance.AddParam("jsonData", send);
        csNetworkManager.Instance.Request(RequestType._ranks_lvl, this.gameObject, string.Empty);
    }

    // 맵 정보 요청.
    int mapSubIdx;
    /// <summary>
    /// mapSubIdx and mapMaxCnt carry the multi-part map download across RecvSuccess calls: the part
    /// being fetched and the part count taken from the map info.
    /// </summary>
    int mapMaxCnt = 1;
    private void RequestMapInfo(int mapIdx)
    {
        // Each new download starts at part 1.
        mapSubIdx = 1;
        csNetworkManager.Instance.ClearParam();

        Dictionary<string, object> encDic = new Dictionary<string, object>();
        encDic.Add("enc", 1);

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("id", GameDataManager.Instance.UserId);
        dic.Add("map", (mapIdx + 1).ToString());
        string data = JsonWriter.Serialize(dic);
        csDebug.w("[" + data + "]");

        encDic.Add("data", csNetworkManager.Instance.Encrypt(data));
        string send = JsonWriter.Serialize(encDic);

        csNetworkManager.Instance.AddParam("jsonData", send);
        csNetworkManager.Instance.Request(RequestType._mapinfo, this.gameObject, string.Empty);
    }

    // 맵 정보 내려받기. 
    private void RequestMap(int mapIdx, int subIdx)
    {
        csNetworkManager.Instance.ClearParam();

        Dictionary<string, object> encDic = new Dictionary<string, object>();
        encDic.Add("enc", 1);

        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic.Add("id", GameDataManager.Instance.UserId);
        dic.Add("map", (mapIdx + 1).ToString());
        // A subIdx of 0 sends an empty "no", which is used when the map has a single part.
        if (subIdx == 0)
            dic.Add("no", string.Empty);
        else
            dic.Add("no", subIdx.ToString());
        string data = JsonWriter.Serialize(dic);
        csDebug.w("[" + data + "]");

        encDic.Add("data", csNetworkManager.Instance.Encrypt(data));
        string send = JsonWriter.Serialize(encDic);

        csNetworkManager.Instance.AddParam("jsonData", send);
        // This goes through RequestMap rather than Request; its reply is handled in the _map
        // branch of RecvSuccess.
        csNetworkManager.Instance.RequestMap(this.gameObject, string.Empty);
    }

    // ===========================================================
    // Network Result
    // ===========================================================
    public void RecvSuccess(Dictionary<string, object> dic)
    {
        // The reply is matched by csNetworkManager's current Type, not by anything inside dic.
        RequestType reqType = csNetworkManager.Instance.Type;
        if (reqType.Equals(RequestType._ranks_lvl))
        {
            PopupManager.Instance.HideProgress();
            GameDataManager.Instance.SetRankData(dic);
            // 이전에 스테이지를 넘어간적이 있다면. 다시 들어올 수도 있으니. 점수 별 처리.
            if (GameDataManager.Instance.PlayStage > GameDataManager.Instance.MapIdx)
            {
                // When PlayStage is past MapIdx but the map has no local stars, stars are rebuilt
                // from the server score: with thresholds 1000, 3000 and 6000, a score of 5000
                // gives 2 stars, which are saved at once.
                int starCount = 0;
                var rankdata = (Dictionary<string, object>)dic["me"];
                int userScore = int.Parse((string)rankdata["scr"]);
                int myStarCount = GameDataManager.Instance.getStar(GameDataManager.Instance.MapIdx);
                if (userScore > 0 && myStarCount == 0)
                {
                    // InitStarScore must run first so GetStarScore(0..2) return this map's
                    // thresholds.
                    GameDataManager.Instance.InitStarScore(GameDataManager.Instance.GameMapInfo.TotalCount);
                    for (int i = 0; i < 3; i++)
                    {
                        if (userScore >= GameDataManager.Instance.GetStarScore(i))
                            starCount++;
                    }

                    if (starCount > myStarCount)
                    {
                        GameDataManager.Instance.setStar(GameDataManager.Instance.MapIdx, starCount);
                        GameDataManager.Instance.SaveGameData();
                    }
                }
                
            }

            // The start popup opens whether or not the stars changed.
            PopupManager.Instance.ShowGameStart();
        }
        else if (reqType.Equals(RequestType._mail_list))
        {
            PopupManager.Instance.HideProgress();
            GameDataManager.Instance.SetNetMailListData(dic);
            PopupManager.Instance.ShowPresentBox(this.gameObject);
        }
        else if (reqType.Equals(RequestType._mapinfo))
        {
            // 맵 정보 처리해서 로직이 되도록 전달. (최대 게임 수)
            // 맵 정보 저장.
            MapInfoData mapData = new MapInfoData(dic);
            // Map info is kept both in GameDataManager and in the MapDataManager cache before the
            // parts are fetched.
            GameDataManager.Instance.SetMapInfoData(mapData.Info);

            // 캐시에 저장.
            MapDataManager.Instance.cacheMapInfo = mapData.Info;

            // With MaxGameCnt 1 the single part is requested with no 0, yet mapSubIdx stays 1, so
            // the reply is saved as part 1.
            mapMaxCnt = GameDataManager.Instance.GameMapInfo.MaxGameCnt;
            if (mapMaxCnt > 1)
            {
                RequestMap(GameDataManager.Instance.MapIdx, mapSubIdx);
            }
            else
            {
                RequestMap(GameDataManager.Instance.MapIdx, 0);
            }
        }
        else if (reqType.Equals(RequestType._map))
        {
            // 받은 맵을 저장.
            if (MapDataManager.Instance.SaveMapData(GameDataManager.Instance.MapIdx, mapSubIdx, mapMaxCnt))
            {
                // 맵 시작.
                mapSubIdx++;
                // With 3 parts, for example, replies save parts 1, 2 and 3, mapSubIdx reaches 4,
                // the map info file is written and the rank request follows.
                if (mapSubIdx > mapMaxCnt)
                {
                    // 다시 맵 정보 파일로 만든다.
                    if (MapDataManager.Instance.SaveMapInfoData(GameDataManager.Instance.MapIdx))
                    {
                        RequestSearchStageRank(GameDataManager.Instance.MapIdx);
                    }
                }
                else
                {
                    RequestMap(GameDataManager.Instance.MapIdx, mapSubIdx);
                }
            }
        }
    }

    /// <summary>
    /// Progress is hidden for every failure, but only rank and mail failures continue, with null
    /// data, to the start popup or the present box.
    /// </summary>
    public void RecvFail(Dictionary<string, object> dic)
    {
        csDebug.d("Net Error [" + dic["error"] + "]");
        RequestType reqType = csNetworkManager.Instance.Type;

        PopupManager.Instance.HideProgress();
        if (reqType.Equals(RequestType._ranks_lvl))
        {
            GameDataManager.Instance.SetRankData(null);
            PopupManager.Instance.ShowGameStart();
        }
        else if (reqType.Equals(RequestType._mail_list))
        {
            GameDataManager.Instance.SetNetMailListData(null);
            PopupManager.Instance.ShowPresentBox(this.gameObject);
        }
    }
}
