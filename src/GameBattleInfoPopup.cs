using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameBattleInfoPopup : MonoBehaviour
{
	public GameObject objSubContainer;
	public GameObject objLight;
	public Text textHelp;
	public Text textHelpSub;
	public Text textOk;

	private bool isAniFinish = false;

	private void Start()
	{
		textHelp.text = TextManager.Instance.GetConfirm(ConfirmTypeEnum.Confirm_17);
		textHelpSub.text = TextManager.Instance.GetConfirm(ConfirmTypeEnum.Confirm_18);
		textOk.text = TextManager.Instance.GetConfirm(ConfirmTypeEnum.Confirm_1);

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
		yield return new WaitForSeconds(0.4f);

		objLight.SetActive(true);

		yield return new WaitForSeconds(0.2f);

		objSubContainer.SetActive(true);

		yield return null;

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
