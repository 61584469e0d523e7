/*
 * Tip popup that fills its title, tip and button texts from TextManager according to gameType,
 * shows the matching basket or poison object, and closes itself from the OK button or the Android
 * back key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameTipPopup : MonoBehaviour {

	public GameObject objBaguni;
	public GameObject objPoison;

	public Text textTitle;
	public Text textTip;
	public Text textSubTip;
	public Text textButton;
	
	/// <summary>
	/// Defaults to 0, so the basket texts are used unless a value is assigned before Start runs;
	/// any value other than 0 or 1 leaves the texts and objects untouched.
	/// </summary>
	[HideInInspector] public int gameType;	// 0 : Basket, 1 : Boss

	private void Start(){

		if(gameType == 0){
			textTitle.text = TextManager.Instance.GetText(TextTypeEnum.Text_3_2);
			textTip.text = TextManager.Instance.GetConfirm(ConfirmTypeEnum.Confirm_6);
			textSubTip.text = TextManager.Instance.GetConfirm(ConfirmTypeEnum.Confirm_7);
			textButton.text = TextManager.Instance.GetConfirm(ConfirmTypeEnum.Confirm_1);
			
			objBaguni.SetActive(true);
		}else if(gameType == 1){
			textTitle.text = TextManager.Instance.GetText(TextTypeEnum.Text_3_11);
			textTip.text = TextManager.Instance.GetConfirm(ConfirmTypeEnum.Confirm_11);
			textSubTip.text = TextManager.Instance.GetConfirm(ConfirmTypeEnum.Confirm_12);
			textButton.text = TextManager.Instance.GetConfirm(ConfirmTypeEnum.Confirm_1);
			
			objPoison.SetActive(true);
		}
		
		StartCoroutine(showModeObject());
	}

	private IEnumerator showModeObject(){
		yield return new WaitForSeconds(0.3f);
	}

	private void Update(){
		if(Application.platform == RuntimePlatform.Android){
			if(Input.GetKeyUp(KeyCode.Escape)){
				OnClickBtnOk();
			}
		}
	}

	/// <summary>
	/// Escape also routes here, so the back key and OK both just close the popup.
	/// </summary>
	public void OnClickBtnOk(){
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
		PopupManager.Instance.DestoryPopup(gameObject);
	}
}
