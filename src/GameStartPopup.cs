/*
 * Pre-game popup that sizes itself to the screen, builds the rank list, shows the stage title,
 * mode, mission and star rating, and lets the player toggle three consumable items before
 * starting. Item choices live in GameDataManager flags (IsEasyMode, UseGlasses, UsePlusTime).
 * Start and every toggle call RefreshShopData, which redraws badges and counts from those flags.
 * Pressing start locks input; in story mode it plays a heart tween whose callback FinishiTweenMove
 * launches the StartGame coroutine, and other modes start it directly. StartGame spends the heart
 * and the selected items, saves, and loads the GameTip scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameStartPopup : MonoBehaviour{

	public GameObject objRankItem;
	public GameObject objRankContainer;

	public Image imgPopupBg;
	public Image imgTitleBg;
	public Text textTitle;
	public Text textMode;
	public Text textMission;
	public Text textMissionHelp;
	public Text textItemHelp;
	public Text textStart;
	public Text textItem1;
	public Text textItem2;
	public Text textItem3;

	public List<Image> spStars = new List<Image>();
	public List<Image> spBadges = new List<Image>();
	public List<Image> imgPlus = new List<Image>();
	public List<Text> lbBageNames = new List<Text>();
	public List<Text> lbItemCnts = new List<Text>();

	public Sprite spItemUse;
	public Sprite spItemBuy;
	public Image imgBaguni;
	public Image imgWatch;

	public iTweenMove imgHeart;
	public Button btnStart;

	public GameObject objGirl;
	public GameObject objPoision;
	
	/// <summary>
	/// Loaded once in Awake from the store sprite folder; GetSprite searches it by name.
	/// </summary>
	private Sprite[] sprites;

	
	/// <summary>
	/// Set when a start begins, it blocks start, exit, shop and Escape so repeated taps cannot
	/// start twice; it is cleared only when StartGame fails to spend a heart.
	/// </summary>
	private bool isTouchLock = false;
	/// <summary>
	/// Holds the raw screen height until Awake rescales it to canvas units; OnClickBtnStart uses
	/// the rescaled value as the heart tween target.
	/// </summary>
	private float height = Screen.height;

	/// <summary>
	/// Index order matches badge slots 0, 1 and 2 and the lbItemCnts and imgPlus entries in
	/// RefreshShopData.
	/// </summary>
	private ItemType[] itemTypes = new ItemType[]{ItemType.Easy, ItemType.Glass, ItemType.PlusTime};

	private void Awake ()
	{
		sprites = Resources.LoadAll<Sprite>("_Sprites/Store");
		RectTransform rect = transform as RectTransform;
		// Keeps the screen aspect ratio at a fixed width of 640: a 1080 by 1920 screen gives 1920
		// / 1080 * 640, about 1138.
		height = height / Screen.width;
		height = height * 640;
		Vector2 sizeDelta = rect.sizeDelta;
		sizeDelta.x = 640;
		sizeDelta.y = height;
		rect.sizeDelta = sizeDelta;
		rect.anchoredPosition = new Vector2(0, 0);

		imgHeart.gameObject.SetActive(false);

		// One row per rank entry, plus one more when the player's Rnk is above 10; for example 10
		// entries with Rnk 15 give 11 rows, while null data gives none.
		SearchStageRankData rankData = GameDataManager.Instance.GetRnkData();
		int length = 0;
		if(rankData != null && rankData.ranks != null){
			length = rankData.ranks.Length;
			if(rankData.Rnk > 10){
				length++;
			}
		}

		for(int i = 0; i < length; i++){
			GameObject instItem = Instantiate(objRankItem, Vector3.zero, Quaternion.identity);
			instItem.transform.SetParent(objRankContainer.transform);
			instItem.transform.localScale = Vector3.one;
			
			RankListItem item = instItem.GetComponent<RankListItem>();
			item.RankIdx = i;
		}
	}

	private void Start(){
		textTitle.text = TextManager.Instance.GetText(TextTypeEnum.Text_3_1) + " " + (GameDataManager.Instance.MapIdx + 1);
		textItemHelp.text = TextManager.Instance.GetText(TextTypeEnum.Text_3_4);
		textStart.text = TextManager.Instance.GetText(TextTypeEnum.Text_3_9);

		textItem1.text = TextManager.Instance.GetText(TextTypeEnum.Text_2_2);
		textItem2.text = TextManager.Instance.GetText(TextTypeEnum.Text_2_4);
		textItem3.text = TextManager.Instance.GetText(TextTypeEnum.Text_2_14);

		// Must run before toggleGameMode, which reads IsTimerMode to choose the sprites and the
		// mode label.
		GameDataManager.Instance.IsTimerMode = GameDataManager.Instance.GameMapInfo.PlayTime > 0;
		toggleGameMode();

		textMission.text = TextManager.Instance.GetText(TextTypeEnum.Text_10_1);
		if(GameDataManager.Instance.GameMapInfo.MissionType == MissionType.Cookie){
			textMissionHelp.text = TextManager.Instance.GetText(TextTypeEnum.Text_10_2);
		}else if(GameDataManager.Instance.GameMapInfo.MissionType == MissionType.Dia){
			textMissionHelp.text = TextManager.Instance.GetText(TextTypeEnum.Text_10_3);
		}
		
		// Clears any item flag whose count is zero, so a flag left set earlier cannot spend an
		// item the player does not own; RefreshShopData below then shows those slots with the buy
		// badge.
		if(GameDataManager.Instance.GetItemCnt(ItemType.Easy) == 0){
			GameDataManager.Instance.IsEasyMode = false;
		}

		if(GameDataManager.Instance.GetItemCnt(ItemType.Glass) == 0){
			GameDataManager.Instance.UseGlasses = false;
		}

		if(GameDataManager.Instance.GetItemCnt(ItemType.PlusTime) == 0){
			GameDataManager.Instance.UsePlusTime = false;
		}

		RefreshShopData();

		// Boss stages always show tip 1; other stages show tip 0 only when PlayTime is 0, which is
		// the non-timer mode.
		if(GameDataManager.Instance.GameMapInfo.BossMode == 1){
			PopupManager.Instance.ShowGameTipPopup(1);
		}else{
			if(GameDataManager.Instance.GameMapInfo.PlayTime == 0){
				PopupManager.Instance.ShowGameTipPopup(0);
			}
		}
	}

	/// <summary>
	/// On Android the back key acts as the exit button, so it is also ignored while input is
	/// locked.
	/// </summary>
	private void Update(){
		if(Application.platform == RuntimePlatform.Android){
			if(Input.GetKeyUp(KeyCode.Escape)){
				OnClickBtnExit();
			}
		}
	}

	/// <summary>
	/// Chooses background, title art, mode icon and label from IsTimerMode; boss stages in timer
	/// mode use the same art as non-timer mode and swap the girl object for the poison object.
	/// </summary>
	private void toggleGameMode(){
		
		if(GameDataManager.Instance.IsTimerMode){
			// 시계 모드
			if(GameDataManager.Instance.GameMapInfo.BossMode == 1){
				imgPopupBg.sprite = GetSprite("itemshop_bg1");
				imgTitleBg.sprite = GetSprite("store_title");

				objPoision.SetActive(true);
				objGirl.SetActive(false);
			}else{
				imgPopupBg.sprite = GetSprite("store_popup");
				imgTitleBg.sprite = GetSprite("title");
			}

			imgWatch.gameObject.SetActive(true);
			imgBaguni.gameObject.SetActive(false);

			textMode.text = TextManager.Instance.GetText(TextTypeEnum.Text_3_3);
		}else{
			// 바구니 모드
			imgPopupBg.sprite = GetSprite("itemshop_bg1");
			imgTitleBg.sprite = GetSprite("store_title");
			
			imgWatch.gameObject.SetActive(false);
			imgBaguni.gameObject.SetActive(true);
			
			textMode.text = TextManager.Instance.GetText(TextTypeEnum.Text_3_2);
		}
	}
	
	public void OnClickBtnEasyMode(){
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
		// With items owned, the XOR flips the flag on each tap; with none, the item shop opens for
		// that item with this popup passed along, and no flag changes.
		if(GameDataManager.Instance.GetItemCnt(ItemType.Easy) > 0){
			GameDataManager.Instance.IsEasyMode ^= true;
			RefreshShopData();
		}else{
			PopupManager.Instance.ShowItemShop(ItemType.Easy, gameObject);
		}
	}

	public void OnClickBtnGlassMode(){
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
		if(GameDataManager.Instance.GetItemCnt(ItemType.Glass) > 0){
			GameDataManager.Instance.UseGlasses ^= true;
			RefreshShopData();
		}else{
			PopupManager.Instance.ShowItemShop(ItemType.Glass, gameObject);
		}
	}

	public void OnClickBtnPlusTime(){
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
		if(GameDataManager.Instance.GetItemCnt(ItemType.PlusTime) > 0){
			GameDataManager.Instance.UsePlusTime ^= true;
			RefreshShopData();
		}else{
			PopupManager.Instance.ShowItemShop(ItemType.PlusTime, gameObject);
		}
	}

	/// <summary>
	/// Called by name when the heart tween from OnClickBtnStart ends; the effect is parented to the
	/// start button and the game starts 0.7 seconds later.
	/// </summary>
	public void FinishiTweenMove(){
		imgHeart.gameObject.SetActive(false);

		// Star Game!!
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_22);

		GameObject objEff = (GameObject)Instantiate(Resources.Load("_Prefabs/Effect/pfDestroy"), Vector3.zero, Quaternion.identity);
		objEff.transform.SetParent(btnStart.transform);
		objEff.transform.localPosition = Vector3.zero;
		objEff.transform.localScale = Vector3.one;

		StartCoroutine(StartGame(0.7f));
	}

	/// <summary>
	/// In story mode a heart must be spent first; if UseHeart returns false, no item is spent and
	/// the touch lock is released so the player can retry.
	/// </summary>
	private IEnumerator StartGame(float delay){
		yield return new WaitForSeconds(delay);

		bool gameStart = true;
		if(GameDataManager.Instance.GamePlayMode == GamePlayMode.StroyMode){
			gameStart = GameDataManager.Instance.UseHeart();
		}

		if(gameStart){
			if(GameDataManager.Instance.IsEasyMode){
				GameDataManager.Instance.UseItem(ItemType.Easy, 1);
			}

			// 게임 도중에 안경을 구매하더라도... 폰에 있으면 풀가동된다.
			if(GameDataManager.Instance.UseGlasses && !GameDataManager.Instance.IsGlassOn){
				GameDataManager.Instance.UseItem(ItemType.Glass, 1);
			}

			if(GameDataManager.Instance.UsePlusTime){
				GameDataManager.Instance.UseItem(ItemType.PlusTime, 1);
			}

			// Saves the spent heart and items before the popups are destroyed and the scene
			// changes; the touch lock stays set on this path.
			GameDataManager.Instance.SaveGameData();

			PopupManager.Instance.HideMyInfo();
			PopupManager.Instance.DestroyAllPopup();
			SceneManager.LoadScene("GameTip");
			
			SoundManager.Instance.Stop();
		}else{
			isTouchLock = false;
		}
	}
	
	/// <summary>
	/// Callback named in OnClickBtnStart for the no-hearts confirm popup; only a true answer opens
	/// the heart shop.
	/// </summary>
	public void OnFunctionBuyHeart(bool isOk){
		if(isOk){
			// 팝업으로 초코렛 구매창 보여주기
			PopupManager.Instance.ShowBaseShop(SHOP_ITEM_TYPE.TYPE_HEART);
		}
	}

	public void OnClickBtnStart(){
		if(isTouchLock){
			return;
		}

		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);

		if(GameDataManager.Instance.GamePlayMode == GamePlayMode.StroyMode){
			if(GameDataManager.Instance.HeartCount > 0){
				isTouchLock = true;

				imgHeart.gameObject.SetActive(true);
				// Tweens the heart to y = -(height / 2) plus the start button's local y, then
				// calls FinishiTweenMove on this object by name.
				imgHeart.Move(0, - (height / 2) + btnStart.transform.localPosition.y, gameObject, "FinishiTweenMove");

				SoundManager.Instance.Stop();
			}else{
				// With no hearts nothing is locked; the answer comes back through
				// OnFunctionBuyHeart.
				PopupManager.Instance.ShowConfirmPopup(TextManager.Instance.GetText(TextTypeEnum.Text_3_10), "OnFunctionBuyHeart", gameObject);
			}
		}else{
			// Non-story modes skip the heart animation and cost, and start after 0.1 seconds.
			isTouchLock = true;
			StartCoroutine(StartGame(0.1f));
		}
	}

	public void OnClickBtnExit(){
		if(isTouchLock){
			return;
		}

		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
		PopupManager.Instance.DestoryPopup(gameObject);
	}

	// 상점으로 바로 가기
	public void OnClickBtnShop(){
		if(isTouchLock){
			return;
		}
		
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
		PopupManager.Instance.ShowItemShop(ItemType.Easy, gameObject);
	}
	
	// 보유 아이템의 상태에 따라 각각 보여지는 뱃지를 다르게 처리...
	private void RefreshShopData(){
		// 별점 처리
		int star = GameDataManager.Instance.getStar(GameDataManager.Instance.MapIdx);
		// Shows star images up to the stage's star count: with 2 stars and 3 images, indices 0 and
		// 1 show and index 2 hides.
		for(int i = 0; i < spStars.Count; i++){
			spStars[i].gameObject.SetActive(star > i);
		}

		// 쉬운 게임 모드
		if(GameDataManager.Instance.GetItemCnt(ItemType.Easy) > 0){
			spBadges[0].sprite = GameDataManager.Instance.IsEasyMode ? spItemUse : spItemBuy;
			lbBageNames[0].text = GameDataManager.Instance.IsEasyMode ? TextManager.Instance.GetText(TextTypeEnum.Text_3_5) : TextManager.Instance.GetText(TextTypeEnum.Text_3_6);
		}else{
			spBadges[0].sprite = spItemBuy;
			lbBageNames[0].text = TextManager.Instance.GetText(TextTypeEnum.Text_3_7);
		}
		// GLASS
		if(GameDataManager.Instance.GetItemCnt(ItemType.Glass) > 0){
			spBadges[1].sprite = GameDataManager.Instance.UseGlasses ? spItemUse : spItemBuy;
			lbBageNames[1].text = GameDataManager.Instance.UseGlasses ? TextManager.Instance.GetText(TextTypeEnum.Text_3_5) : TextManager.Instance.GetText(TextTypeEnum.Text_3_6);
		}else{
			spBadges[1].sprite = spItemBuy;
			lbBageNames[1].text = TextManager.Instance.GetText(TextTypeEnum.Text_3_7);
		}
		// PlusTime
		if(GameDataManager.Instance.GetItemCnt(ItemType.PlusTime) > 0){
			spBadges[2].sprite = GameDataManager.Instance.UsePlusTime ? spItemUse : spItemBuy;
			lbBageNames[2].text = GameDataManager.Instance.UsePlusTime ? TextManager.Instance.GetText(TextTypeEnum.Text_3_5) : TextManager.Instance.GetText(TextTypeEnum.Text_3_6);
		}else{
			spBadges[2].sprite = spItemBuy;
			lbBageNames[2].text = TextManager.Instance.GetText(TextTypeEnum.Text_3_7);
		}

		// 아이템 카운트 표시
		for(int i = 0; i < lbItemCnts.Count; i++){
			int cnt = GameDataManager.Instance.GetItemCnt(itemTypes[i]);
			if(cnt > 0){
				lbItemCnts[i].text = string.Format("{0}",GameDataManager.Instance.GetItemCnt(itemTypes[i]));
			}else{
				lbItemCnts[i].text = string.Empty;
			}
			imgPlus[i].gameObject.SetActive(cnt == 0);
		}
	}

	/// <summary>
	/// Linear name match over the loaded sprites; returns null when the name is not found or the
	/// sprites are not loaded.
	/// </summary>
	public Sprite GetSprite(string name){
		if(sprites != null){
			foreach (Sprite sp in sprites) {
				if (sp.name.Equals (name)){
					return sp;
				}
			}
		}
		return null;
	}
}
