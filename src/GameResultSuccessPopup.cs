/*
 * Finishes a cleared stage. Start rolls at most one present from the collected gems and adds gem
 * bonuses and leftover-time points to the score. It then counts stars against three thresholds,
 * and in the two story modes it pays out coins, unlocks the next stage, saves and posts the score.
 * isNetworking is shared between that request and the DestroyPopup coroutine, which holds the
 * clear panel for at least 2 s and until RecvSuccess or RecvFail clears the flag. If a present was
 * won, the coroutine swaps to the present panel and stops the fireworks in Update through
 * clearStep, and OnClickBtnRecvPresent closes the popup; otherwise the coroutine notifies Target
 * and closes the popup itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class GameResultSuccessPopup : GameDataDefine 
{
    /// <summary>
    /// Receives the ShowGameResultPopup message when this popup closes; both closing paths skip the
    /// message when Target is null.
    /// </summary>
    [HideInInspector]
    public GameObject Target;
    public GameObject objClear;
    public GameObject objPresent;
    public GameObject objTreasure;
    public GameObject objFirework;
    public Image imgItem;
    public Text presentHelp;
    public Text presentOK;

    /// <summary>
    /// Progress bar for the won treasure; Start resizes it through gageRectTransform.
    /// </summary>
    public Image imgGage;

    public Text textCountInfo;

    /// <summary>
    /// One star per treasure level; a star is hidden when that level has no count in treasureInfo.
    /// </summary>
    public List<Image> infoStars;

    public Sprite starOn;
    public Sprite starOff;
    
    RectTransform gageRectTransform;
    /// <summary>
    /// Every sprite under _Sprites/Treasure, searched by name in GetSpriteCard.
    /// </summary>
    Sprite[] items;

    /// <summary>
    /// Countdown to the next firework; it starts at 0, so the first one spawns on the first Update.
    /// </summary>
    float genFireWorkTime;

    /// <summary>
    /// Starts true so DestroyPopup waits; it is cleared by RecvSuccess or RecvFail, or at once in
    /// modes that send no request.
    /// </summary>
    private bool isNetworking = true;
    /// <summary>
    /// Set by any branch that actually grants a present; it decides whether DestroyPopup opens the
    /// present panel or closes right away.
    /// </summary>
    private bool isGetPresent = false;

    /// <summary>
    /// Stays 0 while fireworks run; DestroyPopup sets it to 1 when the present panel opens.
    /// </summary>
    private int clearStep = 0;

    // Use this for initialization
    void Start() 
    {
        int j;
        int starCount = 0;

        // The bonuses and GameCoin are zeroed first because the gem loop and the star payout below
        // add into them.
        GameDataManager.Instance.BonusCoin  = 0;
        GameDataManager.Instance.BonusLife  = 0;        
        GameDataManager.Instance.BonusScore = 0;
        GameDataManager.Instance.GameCoin   = 0;

        items = Resources.LoadAll<Sprite> ("_Sprites/Treasure");
        gageRectTransform = imgGage.transform as RectTransform;
        objPresent.SetActive(false);

        // Only the first PLUS gem rolls a present; later PLUS gems are skipped by the continue
        // below.
        bool isFirstGetPresent = false;
        // 보물 데이터
        int gemCount = GameDataManager.Instance.GetGemCount();
        presentOK.text = TextManager.Instance.GetConfirm(ConfirmTypeEnum.Confirm_1);
        if (gemCount > 0)
        {
            
            for (int i=0; i<gemCount; i++)
            {
                GemType gemType = GameDataManager.Instance.GetGemType(i);
                if (gemType == GemType.PLUS)
                {
                    if (isFirstGetPresent) 
                    {
                        continue;                   
                    }
                    isFirstGetPresent = true;

                    // Stages below this index get a guaranteed treasure on their first clear. The
                    // limit is 10 by default and in story mode, and 20 in cave mode.
                    int forceForFixedCount = 10;
                    int rand = csRandom.getRandom(100);
                    // MapIdx equal to PlayStage means the furthest unlocked stage is being
                    // cleared; replays of earlier stages take the else branch.
                    if (GameDataManager.Instance.MapIdx == GameDataManager.Instance.PlayStage)
                    {
                        if (GameDataManager.Instance.GamePlayMode == GamePlayMode.StroyMode)
                        {
                            forceForFixedCount = 10;
                        }
                        else if (GameDataManager.Instance.GamePlayMode == GamePlayMode.StroyCaveMode)
                        {
                            forceForFixedCount = 20;
                        }

                        // 첫판일 경우 보물이 나오도록
                        if (GameDataManager.Instance.MapIdx < forceForFixedCount)
                        {
                            // A roll of 99 falls through every threshold below into the treasure
                            // branch, so story stage 3 on its first clear always gives a treasure.
                            rand = 99;
                        }
                    }
                    else
                    {
                        // Replays roll on a range of 95, so a roll under 95 never reaches the
                        // treasure branch.
                        rand = csRandom.getRandom(95);
                    }
                    // The thresholds work like this: under 80 gives 100 coins, 80 to 89 gives one
                    // heart, 90 to 94 gives one gem, and anything higher gives a treasure.
                    if (rand<80)
                    {
                        imgItem.sprite = GetSpriteCard("coin");
                        GameDataManager.Instance.GameCoin += 100;
                        presentHelp.text = string.Format(
                            "<color=#fce95f>{0}</color> <color=red>100</color>"
                            , TextManager.Instance.GetText(TextTypeEnum.Text_4_4));
                        isGetPresent = true;
                    }
                    else if (rand<90)
                    {
                        imgItem.sprite = GetSpriteCard ("heart");
                        GameDataManager.Instance.HeartCount += 1;
                        presentHelp.text = string.Format(
                            "<color=#fce95f>{0}</color> <color=red>1</color>"
                            , TextManager.Instance.GetText(TextTypeEnum.Text_4_2));
                        isGetPresent = true;
                    }
                    else if(rand<95)
                    {
                        imgItem.sprite = GetSpriteCard ("gem");
                        GameDataManager.Instance.DiaCount += 1;
                        presentHelp.text = string.Format(
                            "<color=#fce95f>{0}</color> <color=red>1</color>"
                            , TextManager.Instance.GetText(TextTypeEnum.Text_4_3));
                        isGetPresent = true;
                    }
                    else
                    {
                        // A random starting index, replaced by 0 in story mode or 1 in cave mode
                        // when the stage is below the guaranteed limit.
                        int forceTreasureForFirst = csRandom.getRandom(TREASURE_COUNT);
                        // 첫판일 경우 획득할 보물을 보상달로에서 획득할 보물로 강제 셋팅 함
                        if (GameDataManager.Instance.MapIdx < forceForFixedCount)
                        {
                            if (GameDataManager.Instance.GamePlayMode == GamePlayMode.StroyMode)
                            {
                                forceTreasureForFirst = 0;
                            }
                            else if (GameDataManager.Instance.GamePlayMode == GamePlayMode.StroyCaveMode)
                            {
                                forceTreasureForFirst = 1;
                            }
                        }

                        // Tries indices from the start upward and keeps the first one that
                        // addTreasure accepts. Indices below the start are not tried, and if none
                        // is accepted no present is granted and isGetPresent stays false.
                        for (int treasureIdx = forceTreasureForFirst; treasureIdx < TREASURE_COUNT; treasureIdx++)
                        {
                            if (GameDataManager.Instance.addTreasure(treasureIdx))
                            {
                                csDebug.d(string.Format("######### {0} 번 유물획득",treasureIdx));
                                // Sprite names are one-based and two digits wide, so index 4 looks
                                // up tc_05_l.
                                imgItem.sprite = GetSpriteCard (string.Format("tc_{0:D2}_l",treasureIdx+1));
                                objTreasure.SetActive(true);
                                isGetPresent = true;
                                
                                int currentCount = GameDataManager.Instance.getTreasureCount(treasureIdx);
                                // Count needed for the treasure's current level; a value of 0 is
                                // treated as maxed out below.
                                int totalCount = treasureInfo[treasureIdx, GameDataManager.Instance.getTreasureLevel(treasureIdx), 0];

                                // The bar is 130 wide when full, so 3 of 5 gives 78. With
                                // totalCount 0 this value is replaced by the full width and the
                                // text reads MAX.
                                float gageWidth = 130.0f * ( (float)currentCount / (float)totalCount );
                                if (totalCount == 0)
                                {
                                    gageWidth = 130.0f;
                                    textCountInfo.text = "MAX";
                                }
                                else
                                {
                                    textCountInfo.text = string.Format("{0}/{1}", currentCount, totalCount );
                                }

                                Vector2 sizeGage = gageRectTransform.sizeDelta;
                                sizeGage.x = gageWidth;
                                sizeGage.y = 20.0f;
                                gageRectTransform.sizeDelta = sizeGage;
                                // The height is fixed at 20 and the position at a set anchored
                                // point, so only the width shows progress.
                                gageRectTransform.anchoredPosition = new Vector2(1.0f, 0.0f);
                                
                                // Treasure names follow Text_7_3 in enum order, one per treasure
                                // index.
                                presentHelp.text = string.Format("<color=#fce95f>{0}</color>",TextManager.Instance.GetText(TextTypeEnum.Text_7_3 + treasureIdx));

                                
                                // Star j is lit when the level is above j. Level 2, for example,
                                // lights stars 0 and 1 and dims the rest that exist.
                                for (j=0; j<infoStars.Count; j++)
                                {
                                    if (treasureInfo[treasureIdx, j, 0] > 0)
                                    {
                                        infoStars[j].gameObject.SetActive(true);
                                        if (GameDataManager.Instance.getTreasureLevel(treasureIdx) > j)
                                        {
                                            infoStars[j].sprite = starOn;
                                        }
                                        else
                                        {
                                            infoStars[j].sprite = starOff;
                                        }
                                    }
                                    else
                                    {
                                        infoStars[j].gameObject.SetActive(false);
                                    }
                                }
                                
                                break;
                            }
                        }
                    }
                    
                }
                else if (gemType > GemType.PLUS)
                {
                    GameDataManager.Instance.BonusCoin += GameDataManager.Instance.GetTreasureBonus( GemBonusType.COIN, gemType);
                    GameDataManager.Instance.BonusLife += GameDataManager.Instance.GetTreasureBonus( GemBonusType.LIFE_TIME, gemType);        
                    GameDataManager.Instance.BonusScore += GameDataManager.Instance.GetTreasureBonus( GemBonusType.SCORE, gemType);        
                }
            }
        }

        // The bonus score goes into GameScore before the time points and the star count, so it can
        // help earn stars.
        GameDataManager.Instance.GameScore += GameDataManager.Instance.BonusScore;

        // On a timed stage each whole second left adds 10 points, e.g. 12.7 s adds 120; time is
        // truncated before scoring.
        int remainTime = GameDataManager.Instance.IsTimerMode ? (int)GameDataManager.Instance.PlayTime : 0;
        csDebug.e("remainTime : " + remainTime );
        if (remainTime > 0)
        {
            GameDataManager.Instance.GameScore += remainTime*10;
        }

        int resultScore = GameDataManager.Instance.GameScore;
        
        // One star is earned per threshold from GetStarScore(0..2) that the score meets; passing
        // two of them gives 2 stars.
        for (int i=0; i<3; i++)
        {
            if( resultScore >= GameDataManager.Instance.GetStarScore(i) )
            {
                starCount++;
            }
        }

        if (GameDataManager.Instance.GamePlayMode == GamePlayMode.StroyMode || GameDataManager.Instance.GamePlayMode == GamePlayMode.StroyCaveMode)
        {
            int beforeStar = GameDataManager.Instance.getStar( GameDataManager.Instance.MapIdx );
            // Only stars above the previous best pay out: 100 coins each, added to any coin
            // present won in the roll above, and they go to the shop's star total.
            if (starCount > beforeStar)
            {
                int getStarPiece = starCount-beforeStar;
                GameDataManager.Instance.GameCoin += getStarPiece*100;
                GameDataManager.Instance.TotalStarCount += getStarPiece;
            }

            // The stored value is set to this run's count without being compared here.
            GameDataManager.Instance.setStar(GameDataManager.Instance.MapIdx, starCount);
                        

            // Clearing the furthest stage opens the next one, and story mode also grants a heart;
            // replays skip this.
            if ( GameDataManager.Instance.MapIdx == GameDataManager.Instance.PlayStage )
            {
                GameDataManager.Instance.PlayStage = GameDataManager.Instance.MapIdx+1;
                GameDataManager.Instance.IsNewStageOpen = true;
                // 스토리 모드일 경우 
                if (GameDataManager.Instance.GamePlayMode == GamePlayMode.StroyMode)
                {
                    GameDataManager.Instance.HeartCount += 1;
                }
            }
            // Present coins, star coins and gem bonus coins reach GoldCount only here, in the
            // story modes; in other modes nothing is saved by this popup.
            GameDataManager.Instance.GoldCount += GameDataManager.Instance.GameCoin;
            GameDataManager.Instance.GoldCount += GameDataManager.Instance.BonusCoin;
            // Gems are cleared after their bonuses and present are applied, then progress is saved
            // before the rank request.
            GameDataManager.Instance.ClearGem();
            GameDataManager.Instance.SaveGameData();
            // Leaves isNetworking true until the server answers or the request fails.
            RequestUpdateStageRank();
        }
        else
        {
            // No request is sent in other modes, so DestroyPopup only waits its 2 s.
            isNetworking = false;
        }
        SoundManager.Instance.PlayEffect(SoundEType.PS_BGM_03);

        StartCoroutine( DestroyPopup());
    }

    void Update()
    {
        if (clearStep == 0)
        {
            // One firework spawns every 0.4 s. Its x is a roll minus 150, and its y falls with
            // even odds in a low band (roll minus 150) or a high band (roll plus 350).
            genFireWorkTime -= Time.deltaTime;
            if (genFireWorkTime <= 0.0f)
            {
                if (csRandom.getRandom(2) == 0)
                {
	                ShowFireWork( new Vector3((float)(csRandom.getRandom(300)-150), (float)(csRandom.getRandom(60)-150), 0.0f) );
	            }
	            else
	            {
	                ShowFireWork( new Vector3((float)(csRandom.getRandom(300)-150), (float)(csRandom.getRandom(60)+350), 0.0f) );
	            }
	            genFireWorkTime = 0.4f;
	        }
        }
    }

    public void ShowFireWork(Vector3 position)
    {
        GameObject itemObject = Instantiate( Resources.Load("_Prefabs/Effect/firework"), Vector3.zero, Quaternion.identity) as GameObject;
        itemObject.transform.SetParent( objFirework.transform );
        itemObject.transform.localPosition = position;
        itemObject.transform.localScale = Vector3.one;
    }

    public void MakeOpenFog()
    {
        GameEffectManager.Instance.EffectPresentOpenFog();
    }

    IEnumerator DestroyPopup()
    {
        // Stays at least 2 s on the clear panel, then as long as the rank request is pending.
        yield return new WaitForSeconds(2.0f);
        while (isNetworking)
        {
            yield return null;
        }

        if (isGetPresent)
        {    
            // Stops the fireworks and swaps panels, then plays the sound 0.2 s after the panel
            // appears. The popup stays open until OnClickBtnRecvPresent.
            clearStep = 1;            
            objClear.SetActive(false);
	        objPresent.SetActive(true);
            yield return new WaitForSeconds(0.2f);
            SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_35);
            yield return new WaitForSeconds(1.0f);
        }
        else
        {
            if (Target != null)
            {
                Target.SendMessage("ShowGameResultPopup", SendMessageOptions.DontRequireReceiver);
            }
            PopupManager.Instance.DestoryPopup(gameObject);
        }
    }

    public void OnClickBtnRecvPresent()
    {
        if (Target != null)
        {
            Target.SendMessage("ShowGameResultPopup", SendMessageOptions.DontRequireReceiver);
        }
        PopupManager.Instance.DestoryPopup(gameObject);
    }

    /// <summary>
    /// Linear search by exact name; returns null when nothing was loaded or no sprite matches.
    /// </summary>
    public Sprite GetSpriteCard(string name)
    {
        if (items != null)
        {
            foreach (Sprite item in items)
            {
                if (item.name.Equals(name))
                {
                    return item;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Sends id, lvl, scr and mode as JSON, encrypted and wrapped with enc = 1 under jsonData. lvl
    /// is one-based, so MapIdx 4 posts 5, and mode is "2" for cave mode and "1" otherwise. The
    /// params are cleared first so earlier requests leave nothing behind, and RecvSuccess or
    /// RecvFail end the wait.
    /// </summary>
    private void RequestUpdateStageRank()
    {
        csNetworkManager.Instance.ClearParam();
        Dictionary<string, object> retParam = new Dictionary<string, object>();
        retParam.Add("enc", 1);

        Dictionary<string, object> contentsParam = new Dictionary<string, object>();
        contentsParam.Add("id", GameDataManager.Instance.UserId );
        contentsParam.Add("lvl", GameDataManager.Instance.MapIdx+1 );
        contentsParam.Add("scr", GameDataManager.Instance.GameScore );
        contentsParam.Add("mode", ((GameDataManager.Instance.GamePlayMode==GamePlayMode.StroyCaveMode)?"2":"1") );
        string strContents = JsonFx.Json.JsonWriter.Serialize(contentsParam);
        retParam.Add("data", csNetworkManager.Instance.Encrypt( strContents ));

        string strParam = JsonFx.Json.JsonWriter.Serialize(retParam);

        csNetworkManager.Instance.AddParam( "jsonData", strParam );

        csNetworkManager.Instance.Request( RequestType._lvl, gameObject, string.Empty );
    }

    /// <summary>
    /// Only a _lvl reply stores rank data and clears isNetworking; any other request type leaves
    /// the wait running.
    /// </summary>
    public void RecvSuccess(Dictionary<string, object> dic)
    {
        RequestType requestType = csNetworkManager.Instance.Type;
        switch( requestType )
        {
        case RequestType._lvl:
            #region 랭킹 갱신
            GameDataManager.Instance.SetRankData(dic);
            isNetworking = false;
            #endregion
            break;
        }
    }

    /// <summary>
    /// Reads the error entry, so dic must carry that key. A failure ends the wait the same way
    /// success does, but without storing rank data.
    /// </summary>
    public void RecvFail(Dictionary<string, object> dic)
    {
        csDebug.d("Net Error [" + dic["error"] + "]");
        isNetworking = false;
    }
}
