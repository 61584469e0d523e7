/*
 * Event popup that reveals its light and then its sub content on a timer, ignores OK, cancel and
 * back presses until that reveal ends, and on OK closes itself and calls ShowCloudScreenEvent with
 * HalloweenMenu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HalloweenOpenPopup : MonoBehaviour {
	public GameObject objSubContainer;
	public GameObject objLight;
	
	public Text textHelp;
	public Text textHelpSub;
	public Text textOk;

	private bool isAniFinish = false;

	private void Start(){
		textHelp.text = "HALLOWEEN PARTY!!";
		textHelpSub.text = TextManager.Instance.GetText(TextTypeEnum.Text_17_5);
		textOk.text = TextManager.Instance.GetConfirm(ConfirmTypeEnum.Confirm_1);

		StartCoroutine(ShowLight());
	}

	private void Update(){
		if(Application.platform == RuntimePlatform.Android){
			if(Input.GetKeyUp(KeyCode.Escape)){
				OnClickOk();
			}
		}
	}

	/// <summary>
	/// The light appears at 0.4 seconds, the sub container 0.2 seconds later, and the flag is set
	/// one frame after that.
	/// </summary>
	private IEnumerator ShowLight(){
		yield return new WaitForSeconds(0.4f);
		objLight.SetActive(true);
		yield return new WaitForSeconds(0.2f);
		objSubContainer.SetActive(true);
		yield return null;
		isAniFinish = true;
	}

	public void OnClickOk(){
		// Also guards the Android back key, which routes here.
		if(!isAniFinish){
			return;
		}
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
		PopupManager.Instance.DestoryPopup(gameObject);
		PopupManager.Instance.ShowCloudScreenEvent("HalloweenMenu");
	}

	public void OnClickCancel(){
		if(!isAniFinish){
			return;
		}
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
		PopupManager.Instance.DestoryPopup(gameObject);
	}
}
