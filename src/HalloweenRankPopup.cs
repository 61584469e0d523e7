/*
 * Halloween ranking popup that sizes itself to a 640-wide canvas and shows the player's own rank,
 * nickname and score from the stored rank data. After a short delay it builds one list row per
 * ranked entry. The player's row uses a medal sprite for places 1 to 3, and a plain sprite with
 * the number otherwise. Each row gets this popup as its Target, and the reward button opens the
 * reward popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class HalloweenRankPopup : GameDefine {

	public GameObject objListItem;
	public GameObject objPresentContainer;
	public Text textTitle;
	public Image imgRank;

	public Text textMyTitle;
	public Text textMyNick;
	public Text textMyRank;
	public Text textScoreTitle;
	public Text textScore;
	public Text textButton;
	private NetHalloweenRankData rankData;

	public RectTransform rectTransform;

	private Sprite[] sprites;
	private List<HalloweenRankListItem> items = new List<HalloweenRankListItem>();
	private float height = Screen.height;
	
	private void Start(){
		sprites = Resources.LoadAll<Sprite>("_Sprites/Halloween");
		height = height / Screen.width;
		height = height * 640;
		Vector2 sizeDelta = rectTransform.sizeDelta;
		sizeDelta.x = 640;
		sizeDelta.y = height;
		rectTransform.sizeDelta = sizeDelta;
		rectTransform.anchoredPosition = new Vector2(0, 0);

		rankData = GameDataManager.Instance.GetNetHalloweenRankListData();

		textTitle.text = TextManager.Instance.GetText(TextTypeEnum.Text_17_8);
		textButton.text = TextManager.Instance.GetText(TextTypeEnum.Text_17_9);

		textMyTitle.text = TextManager.Instance.GetText(TextTypeEnum.Text_17_6);
		textScoreTitle.text = TextManager.Instance.GetText(TextTypeEnum.Text_17_7);

		// Reads rnk, nick and scr from the me dictionary with direct casts, so each key must hold
		// a value of the cast type.
		int myRank = (int)rankData.me["rnk"];
		textMyNick.text = (string)rankData.me["nick"];

		textMyRank.text = string.Empty;
		if(myRank == 1){
			imgRank.sprite = GetSprite("rank1");
		}else if(myRank == 2){
			imgRank.sprite = GetSprite("rank2");
		}else if(myRank == 3){
			imgRank.sprite = GetSprite("rank3");
		}else{
			// Example: rank 7 shows rank_skel with the text 7; a rank of 0 or below also takes
			// this branch, but both texts are then replaced with "--".
			imgRank.sprite = GetSprite("rank_skel");
			textMyRank.text = string.Empty + myRank;
		}

		if(myRank > 0){
			textScore.text = (string)rankData.me["scr"];
		}else{
			textScore.text = "--";
			textMyRank.text = "--";
		}

		// Runs after the sprite is chosen so the image takes that sprite's own size.
		imgRank.SetNativeSize();

		StartCoroutine(DrawRankList());
	}

	private IEnumerator DrawRankList(){
		// Rows appear half a second after Start; Cnt sets the row count and must not exceed
		// ranks.Length.
		yield return new WaitForSeconds(0.5f);
		if(rankData != null){
			int length = rankData.Cnt;
			for(int i = 0; i < length; i++){
				GameObject objItem = Instantiate(objListItem, Vector3.zero, Quaternion.identity);
				HalloweenRankListItem item = objItem.GetComponent<HalloweenRankListItem>();
				item.Target = gameObject;
				item.RankItem = rankData.ranks[i];
				item.RankIdx = i;
				objItem.name = "RankItem_" + i;
				objItem.transform.SetParent(objPresentContainer.transform);
				objItem.transform.localScale = Vector3.one;
				objItem.transform.localPosition = Vector3.zero;
				items.Add(item);
			}
		}
	}

	private void Update(){
		if(Application.platform == RuntimePlatform.Android){
			if(Input.GetKeyUp(KeyCode.Escape)){
				OnClickBtnExit();
			}
		}
	}

	public void OnClickBtnExit(){
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
		PopupManager.Instance.DestoryPopup(gameObject);
	}

	public void OnClickHalloweenRnakRewardPopup(){
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
		PopupManager.Instance.ShowHalloweenRankRwdPopup();
	}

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
