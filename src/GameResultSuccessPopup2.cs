/*
 * Start zeroes and re-totals the gem bonuses, adds them and the leftover seconds to GameScore,
 * shows the result and posts it, while Update throws fireworks. isNetworking links the request to
 * the rest of the popup: DestroyPopup and OnClickExit both wait until RecvSuccess or RecvFail
 * clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


/// <summary>
/// Event-mode result: same gem bonus and time score as the main popup, but no present, stars or
/// stage unlock; it posts the score, then hands over to Target.
/// </summary>
public class GameResultSuccessPopup2 : GameDataDefine 
{
    [HideInInspector]
    public GameObject Target;
    public GameObject      objClear;
    public GameObject objFirework;

    public GameObject objRanking;
    public GameObject objButton;
    
    public Text         textMyScore;
    public Text         presentOK;
    
    /// <summary>
    /// Starts at 0, so the first firework spawns on the first Update; it is reset to 0.4 s after
    /// each one.
    /// </summary>
    private float                   genFireWorkTime      = 0.0f;

    
    Sprite[] sprites;
    
    /// <summary>
    /// Nothing in this class changes it from 0, so fireworks keep spawning until the popup is
    /// destroyed.
    /// </summary>
    private int clearStep = 0;

    /// <summary>
    /// True from Start until the score post is answered or fails.
    /// </summary>
    private bool isNetworking = true;

    // Use this for initialization
    void Start() 
    {      
        sprites = Resources.LoadAll<Sprite> ("_Sprites/Halloween");
        presentOK.text = TextManager.Instance.GetConfirm(ConfirmTypeEnum.Confirm_1);
                    
        // Zeroed because the gem loop below adds into them.
        GameDataManager.Instance.BonusCoin  = 0;
        GameDataManager.Instance.BonusLife  = 0;        
        GameDataManager.Instance.BonusScore = 0;
        GameDataManager.Instance.GameCoin   = 0;

        int gemCount = GameDataManager.Instance.GetGemCount();
        if (gemCount > 0)
        {
            for (int i=0; i<gemCount; i++)
            {
                GemType gemType = GameDataManager.Instance.GetGemType(i);
                // Only types above PLUS count; a PLUS gem rolls no present in this mode.
                if (gemType > GemType.PLUS)
                {
                    GameDataManager.Instance.BonusCoin += GameDataManager.Instance.GetTreasureBonus( GemBonusType.COIN, gemType);
                    GameDataManager.Instance.BonusLife += GameDataManager.Instance.GetTreasureBonus( GemBonusType.LIFE_TIME, gemType);        
                    GameDataManager.Instance.BonusScore += GameDataManager.Instance.GetTreasureBonus( GemBonusType.SCORE, gemType);        
                }
            }
        }

        GameDataManager.Instance.GameScore += GameDataManager.Instance.BonusScore;

        // Leftover time is scored whenever PlayTime is positive, with no timer-mode check, so 7.9
        // s adds 70.
        int remainTime = (int)GameDataManager.Instance.PlayTime;
        if (remainTime > 0)
        {
            GameDataManager.Instance.GameScore += remainTime*10;
        }

        // Posted after every bonus is added, so the server gets the same final score that is shown
        // below.
        RequestUpdateStageRank();
        textMyScore.text = string.Empty + GameDataManager.Instance.GameScore;

        SoundManager.Instance.PlayEffect(SoundEType.PS_BGM_03);

        StartCoroutine( DestroyPopup());
    }
    
    void Update()
    {
        if (clearStep == 0)
        {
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


    /// <summary>
    /// Ignored while the score post is pending; once it ends, the popup closes and the menu scene
    /// loads.
    /// </summary>
    public void OnClickExit()
    {
        if (isNetworking)
        {
            return;
        }

        PopupManager.Instance.DestoryPopup(gameObject);
        SceneManager.LoadScene("HalloweenMenu");
    }
    
    /// <summary>
    /// Waits at least 2 s and for the network, then tells Target and closes itself.
    /// </summary>
    IEnumerator DestroyPopup()
    {
        yield return new WaitForSeconds(2.0f);
        while (isNetworking)
        {
            yield return null;
        }
        Target.SendMessage("ShowGameResultHalloweenPopup", SendMessageOptions.DontRequireReceiver);
        PopupManager.Instance.DestoryPopup(gameObject);
    }

    /// <summary>
    /// Sends only id and score, encrypted and wrapped with enc = 1, as a _spd_rs request; no level
    /// or mode is included.
    /// </summary>
    private void RequestUpdateStageRank()
    {
        csNetworkManager.Instance.ClearParam();
        Dictionary<string, object> retParam = new Dictionary<string, object>();
        retParam.Add("enc", 1);

        Dictionary<string, object> contentsParam = new Dictionary<string, object>();
        contentsParam.Add("id", GameDataManager.Instance.UserId );
        contentsParam.Add("scr", GameDataManager.Instance.GameScore );
        string strContents = JsonFx.Json.JsonWriter.Serialize(contentsParam);
        retParam.Add("data", csNetworkManager.Instance.Encrypt( strContents ));

        string strParam = JsonFx.Json.JsonWriter.Serialize(retParam);
        csNetworkManager.Instance.AddParam( "jsonData", strParam );

        csNetworkManager.Instance.Request( RequestType._spd_rs, gameObject, string.Empty );
    }

    /// <summary>
    /// Only a _spd_rs reply clears isNetworking, and its data is not stored.
    /// </summary>
    public void RecvSuccess(Dictionary<string, object> dic)
    {
        RequestType requestType = csNetworkManager.Instance.Type;
        switch( requestType )
        {
        case RequestType._spd_rs:
            #region 랭킹 갱신
            isNetworking = false;
            #endregion
            break;
        }
    }

    /// <summary>
    /// A failure also clears isNetworking so the popup can still close; dic must hold an error
    /// entry.
    /// </summary>
    public void RecvFail(Dictionary<string, object> dic)
    {
        csDebug.d("Net Error [" + dic["error"] + "]");
        isNetworking = false;
    }

    /// <summary>
    /// Linear search of the loaded sprites by exact name; returns null when none matches.
    /// </summary>
    public Sprite GetSprite(string name)
    {
        if (sprites != null)
        {
            foreach (Sprite sprite in sprites)
            {
                if (sprite.name.Equals(name))
                {
                    return sprite;
                }
            }
        }
        return null;
    }
}
