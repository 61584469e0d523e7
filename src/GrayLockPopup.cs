/*
 * Message popup that shows text supplied by the caller and reports OK or cancel back to Target by
 * calling the method named in function with true or false.
 */
using UnityEngine;
using UnityEngine.UI;

public class GrayLockPopup : MonoBehaviour {
	[HideInInspector] public GameObject Target;
	[HideInInspector] public string function;
	[HideInInspector] public string message;

	public Text textContent; 
	public Text textOk;

	private void Start(){
		textContent.text = message;

		textOk.text = TextManager.Instance.GetConfirm(ConfirmTypeEnum.Confirm_24);
	}

	private void Update(){
		if(Application.platform == RuntimePlatform.Android){
			if(Input.GetKeyUp(KeyCode.Escape)){
				OnClickBtnCancel();
			}
		}
	} 	

	/// <summary>
	/// The popup is destroyed before the callback; DontRequireReceiver means a missing method on
	/// Target raises no error, and a null Target gets no reply.
	/// </summary>
	public void OnClickBtnOk(){
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
		PopupManager.Instance.DestoryPopup(gameObject);

		if(Target != null){
			Target.SendMessage(function, true, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void OnClickBtnCancel(){
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
		PopupManager.Instance.DestoryPopup(gameObject);

		if(Target != null){
			Target.SendMessage(function, false, SendMessageOptions.DontRequireReceiver);
		}
	}
}
