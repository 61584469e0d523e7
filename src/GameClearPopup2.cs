/*
 * Sizes the clear-result panel to a 640-wide canvas and fills its labels from TextManager. On exit
 * it waits one frame, removes itself through PopupManager and loads the HalloweenMenu scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class GameClearPopup2 : GameDataDefine {


	public GameObject		Target;

	public Text textTitle;
	public Text textTitleScroe;
	public Text textTitleCoin;
	public Text textTitlRetry;
	public Text textTitlNext;

    private float height = Screen.height;

    void Start () {
		
        RectTransform rectTransform = (RectTransform)transform;
        // The height field starts as Screen.height, so this gives the panel the screen's aspect
        // ratio at a 640-unit width. For example, a 1080x1920 screen gives 1920 / 1080 * 640 ≈
        // 1137.8.
        height = height / Screen.width * 640;
        Vector2 tempSize = rectTransform.sizeDelta;
        tempSize.x = 640;
        tempSize.y = height;
        rectTransform.sizeDelta = tempSize;
        rectTransform.anchoredPosition = new Vector2(0, 0);


		textTitle.text = TextManager.Instance.GetText(TextTypeEnum.Text_6_1);
		textTitleScroe.text = TextManager.Instance.GetText(TextTypeEnum.Text_6_2);
		textTitleCoin.text = TextManager.Instance.GetText(TextTypeEnum.Text_6_3);
		textTitlRetry.text = TextManager.Instance.GetText(TextTypeEnum.Text_6_4);
		textTitlNext.text = TextManager.Instance.GetText(TextTypeEnum.Text_6_5);

	}

	public void OnClickBtnExit()
	{
		csDebug.d("###### ExitPopup");
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
		StartCoroutine(DestroyPopup());

	}

	public void OnClickBtnRetry()
	{
		csDebug.d("###### UseItem");
	}

	public void OnClickBtnNext()
	{
		csDebug.d("###### UseItem");
	}

	private IEnumerator DestroyPopup()
	{
		// Destruction and the scene load are pushed one frame past the click handler.
		yield return null;

		PopupManager.Instance.DestoryPopup(this.gameObject);

		SceneManager.LoadScene("HalloweenMenu");

	}


}
