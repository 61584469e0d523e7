using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameGrayInfoPopup : MonoBehaviour
{
	public GameObject objContainer;
	public Text textTitle;
	public Text textHelp;
	public Text textHelpSub;

	private bool isAniFinish = false;

	private void Start()
	{
		textTitle.text = TextManager.Instance.GetConfirm(ConfirmTypeEnum.Confirm_19);
		textHelp.text = TextManager.Instance.GetConfirm(ConfirmTypeEnum.Confirm_20);
		textHelpSub.text = TextManager.Instance.GetConfirm(ConfirmTypeEnum.Confirm_21);

		StartCoroutine(ShowLight());
	}

	private void Update()
	{
		#if UNITY_ANDROID
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape))
		{
			OnClickOk();
		}
		#endif
	}

	private IEnumerator ShowLight()
	{
		yield return new WaitForSeconds(0.8f);

		Animation animation = gameObject.GetComponentInChildren<Animation>();
		animation.Play("PopupOpen");

		objContainer.SetActive(true);

		yield return new WaitForSeconds(0.6f);

		isAniFinish = true;
	}

	public void OnClickOk()
	{
		if (!isAniFinish)
		{
			return;
		}
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
		PopupManager.Instance.DestoryPopup(this.gameObject);
	}
}
