/*
 * Lists STAR_ITEM_COUNT star-shop rows and lets the player spend TotalStarCount on them. A
 * purchase deducts the price, grants the item, saves, and redraws the rows and star label through
 * RefreshInfo. When stars run short, a confirm popup offers to send the player to a stage that
 * still lacks 3 stars, which Target starts through its StartGame message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class GameStarShopPopup : GameDataDefine 
{
    public Text         textTitle;    
    public Text         textStarGet;

    public GameObject objItem;
    public GameObject objContainer;

    /// <summary>
    /// Filled in Start; each row holds this popup as its Target along with its own index.
    /// </summary>
    private List<StarShopListItem> items = new List<StarShopListItem>();

    private Sprite[] spPresents;
    public Text lbTotalStarCount;

    [HideInInspector]
    public GameObject Target		= null;
    [HideInInspector]
    public int TabIndex = 0;

    Sprite[] sprites;
    
    // Use this for initialization
    void Start() 
    {
        // Runs before the rows exist, so only the star label and the shared info bar update here.
        RefreshInfo();

        sprites = Resources.LoadAll<Sprite> ("_Sprites/PopShopStar");
		
		textTitle.text = TextManager.Instance.GetText( TextTypeEnum.Text_16_1 );
        textStarGet.text = TextManager.Instance.GetText( TextTypeEnum.Text_16_2 );

        // Rows are created in index order, each with i as its ItemIdx, then reset to the
        // container's origin and unit scale after parenting.
        for (int i=0; i<STAR_ITEM_COUNT; i++)
        {
            GameObject itemObject = Instantiate( objItem, Vector3.zero, Quaternion.identity) as GameObject;
            StarShopListItem item = itemObject.GetComponent<StarShopListItem>();
            item.Target = gameObject;
            item.ItemIdx = i;
            items.Add( item );
            
            itemObject.transform.SetParent( objContainer.transform );
            itemObject.transform.localScale = Vector3.one;
            itemObject.transform.localPosition = Vector3.zero;
        }
    }

    // Update is called once per frame
    void Update ()
    {
		if (Application.platform == RuntimePlatform.Android)
		{		
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				OnClickBtnExit();
			}
		}
    }

    private void RefreshInfo()
    {
        for(int idx = 0; idx < items.Count; ++idx)
        {
            items[idx].Refresh();
        }

        lbTotalStarCount.text = string.Format("{0}", GameDataManager.Instance.TotalStarCount);

		PopupManager.Instance.RefreshMyInfo();
    }

	/// <summary>
	/// The starShopInfo columns in use are 0 for the mail item type, 1 for the count and 3 for the
	/// star price; 30 stars and a price of 20 leave 10. Entry 1 is special: instead of mailing an
	/// item, it raises treasure 4 by a level.
	/// </summary>
	public void OnClickBtnStarBuy(int itemIdx)
	{
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
        if (GameDataManager.Instance.TotalStarCount >= starShopInfo[itemIdx, 3])
        {			
            GameDataManager.Instance.TotalStarCount -= starShopInfo[itemIdx, 3];
            if (itemIdx == 1)
            {
				GameDataManager.Instance.levUpTreasure(4);
            }
            else
            {
				MailType itemId = (MailType)starShopInfo[itemIdx, 0];
				int itemCount = starShopInfo[itemIdx, 1];
                GameDataManager.Instance.AddMailItem(itemId, itemCount);
            }
	        // Saved right after the change, then the rows and label redraw to the new total.
	        GameDataManager.Instance.SaveGameData();	            
            RefreshInfo();
            
			PopupManager.Instance.ShowConfirmPopup( TextManager.Instance.GetConfirm(ConfirmTypeEnum.Confirm_9), string.Empty );
        }
        else
        {
			// On a short balance nothing is deducted, and the confirm popup calls OnFunctionBuyDia
			// on this object with the player's answer.
			PopupManager.Instance.ShowConfirmPopup( TextManager.Instance.GetConfirm(ConfirmTypeEnum.Confirm_4), "OnFunctionBuyDia", gameObject );
            csDebug.d( "######### 구매할 별갯수 부족" );
        }
	}

    /// <summary>
    /// OK sends the player toward a stage where more stars can be earned; cancel only plays the
    /// sound.
    /// </summary>
    public void OnFunctionBuyDia(bool isOk)
    {
        SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
        if (isOk)
        {
            OnClickBtnMoveMap();
        }        
    }

    public void OnClickBtnMoveMap()
    {
        SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
        // Starts the first cleared stage below 3 stars; if every cleared stage has 3, only a message is
        // shown.
        for (int i=0; i<GameDataManager.Instance.PlayStage; i++)
        {
            // 3성 클리어 하지 않은 스테이지 확인
            if (GameDataManager.Instance.getStar(i) < 3)
            {
                if (Target != null)
			    {
				    Target.SendMessage("StartGame", i, SendMessageOptions.DontRequireReceiver);
			    }
                return;
            }
        }

        PopupManager.Instance.ShowConfirmPopup( TextManager.Instance.GetText( TextTypeEnum.Text_16_3 ), string.Empty);
    }

    public void OnClickBtnExit()
    {
        SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
        PopupManager.Instance.DestoryPopup(gameObject);
    }  

    /// <summary>
    /// resStarItemName is indexed by the MailType's integer value, so the enum order must follow
    /// that table.
    /// </summary>
    public Sprite GetSpriteItem(MailType type)
    {        
		return GetSprite( resStarItemName[(int)type] );
    }

    /// <summary>
    /// Linear search by exact name over the loaded shop sprites; returns null when none matches or
    /// before Start loads them.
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
