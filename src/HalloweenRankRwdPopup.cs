/*
 * Reward list popup that sizes itself the same way as the rank popup and sends an encrypted reward
 * request on Start. It builds the list rows when RecvSuccess is called with the reply. A reply is
 * drawn only while the network manager's current request type is _spd_rwd. RecvFail logs the error
 * and hides the progress indicator.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using JsonFx.Json;

public class HalloweenRankRwdPopup : GameDefine {

	public GameObject objListItem;
	public GameObject objPresentContainer;
	public Text textTitle;
	public RectTransform rectTransform;

	private Sprite[] sprites;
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

		textTitle.text = TextManager.Instance.GetText(TextTypeEnum.Text_17_9);
		RequestRankReward();
	}

	/// <summary>
	/// Expects an rwd entry holding an array of dictionaries, one row per entry along with its
	/// index; a null dictionary draws nothing.
	/// </summary>
	private void DrawRankList(Dictionary<string, object> dic){
		if(dic != null){
			Dictionary<string, object>[] arrRnk = (Dictionary<string, object>[])dic["rwd"];
			int length = arrRnk.Length;
			for(int i = 0; i < length; i++){
				GameObject objItem = Instantiate(objListItem, Vector3.zero, Quaternion.identity);
				HalloweenRankRwdListItem item = objItem.GetComponent<HalloweenRankRwdListItem>();
				item.Target = gameObject;
				item.RankItem = arrRnk[i];
				item.RankIdx = i;
				objItem.name = "RankItem_" + i;
				objItem.transform.SetParent(objPresentContainer.transform);
				objItem.transform.localScale = Vector3.one;
				objItem.transform.localPosition = Vector3.zero;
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

	/// <summary>
	/// Indexes the inherited resItemName table by the enum's integer value, then looks that name up
	/// among the loaded sprites.
	/// </summary>
	public Sprite GetSpriteItem(MailType type){
		return GetSprite(resItemName[(int)type]);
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

	/// <summary>
	/// ClearParam first drops parameters left from earlier requests. The user id is serialized to
	/// JSON and encrypted, then wrapped with enc set to 1 and serialized again as the single
	/// jsonData parameter. This gameObject is passed to Request along with the request type.
	/// </summary>
	private void RequestRankReward(){
		csNetworkManager.Instance.ClearParam();
		
		Dictionary<string, object> encDic = new Dictionary<string, object>();
		encDic.Add("enc", 1);
		
		Dictionary<string, object> jsonDic = new Dictionary<string, object>();
		jsonDic.Add("id", GameDataManager.Instance.UserId);
		
		string data = JsonFx.Json.JsonWriter.Serialize (jsonDic);
		
		encDic.Add ("data", csNetworkManager.Instance.Encrypt(data));
		
		string jsonData = JsonFx.Json.JsonWriter.Serialize (encDic);
		csNetworkManager.Instance.AddParam ("jsonData", jsonData);
		csNetworkManager.Instance.Request (RequestType._spd_rwd, gameObject, string.Empty);	
	}

	public void RecvSuccess(Dictionary<string, object> dic) {
		// The type comes from the shared network manager rather than the reply, so any other type
		// falls through without drawing.
		RequestType recvType = csNetworkManager.Instance.Type;
		switch (recvType) {
		case RequestType._spd_rwd:
			DrawRankList(dic);
			// 정상적으로 처리했을 경우 
			break;
		}
	}
	
	// 정보를 받았으나 정상적이지 않은 경우
	public void RecvFail(Dictionary<string, object> dic) {
		csDebug.d("Net Error [" + dic["error"] + "]");
		PopupManager.Instance.HideProgress();
	}
}
