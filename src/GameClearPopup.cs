using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameClearPopup : GameDataDefine
{
	public GameObject objRankItem;
	public GameObject objRankContainer;
	public Text textTitle;
	public Text textTitleScroe;
	public Text textTitleCoin;
	public Text textTitlRetry;
	public Text textTitlNext;
	public GameObject Target;
	public Animation aniResize;
	public Text labelScore;
	public Text textGetCoin;
	public Image imgBonusScore;
	public Text textBonusScore;
	public Image imgBonusCoin;
	public Text textBonusCoin;
	public List<GameObject> buttons;
	public List<GameObject> stars;

	private float height = Screen.height;

	private void Start()
	{
		RectTransform rectTransform = (RectTransform)transform;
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

		labelScore.text = string.Format("{0}", GameDataManager.Instance.GameScore);
		textGetCoin.text = string.Format("{0}", GameDataManager.Instance.GameCoin);

		imgBonusScore.gameObject.SetActive((GameDataManager.Instance.BonusScore > 0));
		imgBonusCoin.gameObject.SetActive((GameDataManager.Instance.BonusCoin > 0));
		textBonusScore.text = string.Format("{0}", GameDataManager.Instance.BonusScore);
		textBonusCoin.text = string.Format("{0}", GameDataManager.Instance.BonusCoin);

		StartCoroutine(ShowGameResult());

		StartCoroutine(SetBonusInfo());

		int rankCount = 0;
		SearchStageRankData rankData = GameDataManager.Instance.GetRnkData();
		if(rankData != null && rankData.ranks != null)
		{
			rankCount = rankData.ranks.Length;
			if(rankData.Rnk > 10)	rankCount++;
		}

		for(int i = 0; i < rankCount; i++)
		{
			GameObject obj = Instantiate(objRankItem, Vector3.zero, Quaternion.identity) as GameObject;
			obj.transform.SetParent(objRankContainer.transform);
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			RankListItem item = obj.GetComponent<RankListItem>();
			item.RankIdx = i;
		}
	}

	private void Update()
	{
		#if UNITY_ANDROID
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape))
		{
			foreach (var btn in buttons)
			{
				if (!btn.activeSelf)
				{
					return;
				}
			}
			OnClickBtnExit();
		}
		#endif
	}

	public void OnClickBtnExit()
	{
		csDebug.d("###### ExitPopup");
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
		GameDataManager.Instance.MenuType = MenuCreateType.Stop;
		StartCoroutine(DestroyPopup());
	}

	public void OnClickBtnRetry()
	{
		csDebug.d("###### UseItem");
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
		GameDataManager.Instance.MenuType = MenuCreateType.Retry;
		StartCoroutine(DestroyPopup());
	}

	public void OnClickBtnNext()
	{
		csDebug.d("###### UseItem");
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
		GameDataManager.Instance.MenuType = MenuCreateType.Next;
		StartCoroutine(DestroyPopup());
	}

	private IEnumerator ShowGameResult()
	{
		int starCount = 0;
		float score = GameDataManager.Instance.GameScore;
		for (int i = 0 ; i < 3 ; i++)
		{
			if (score >= GameDataManager.Instance.GetStarScore(i))
			{
				starCount++;
			}
		}

		yield return new WaitForSeconds(0.1f);
		for (int i = 0 ; i < 3 ; i++)
		{
			if (starCount > i)
			{
				stars[i].SetActive(true);

				yield return new WaitForSeconds(0.3f);
				SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_23);

				yield return new WaitForSeconds(0.1f);
				SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_74);
				yield return new WaitForSeconds(0.1f);
			}
			else
			{
				break;
			}
		}

		aniResize.Play();
		yield return new WaitForSeconds(0.3f);
		foreach (var obj in buttons)
		{
			obj.SetActive(true);
			yield return null;
		}
	}

	private IEnumerator SetBonusInfo()
	{
		yield return new WaitForEndOfFrame();

		RectTransform mainRT = labelScore.gameObject.GetComponent<RectTransform>();
		Vector2 mainSize = mainRT.sizeDelta;

		RectTransform bgRT = imgBonusScore.gameObject.GetComponent<RectTransform>();
		RectTransform bonusRT = textBonusScore.gameObject.GetComponent<RectTransform>();
		Vector2 bonusSize = bonusRT.sizeDelta;
		Vector2 size = bonusRT.sizeDelta;
		size.x = bonusSize.x + 30f;
		size.y = 44;
		bgRT.sizeDelta = size;
		bgRT.anchoredPosition = new Vector2(
			mainRT.anchoredPosition.x + mainSize.x + 10, bgRT.anchoredPosition.y);

		mainRT = textGetCoin.gameObject.GetComponent<RectTransform>();
		mainSize = mainRT.sizeDelta;

		bgRT = imgBonusCoin.gameObject.GetComponent<RectTransform>();
		bonusRT = textBonusCoin.gameObject.GetComponent<RectTransform>();
		bonusSize = bonusRT.sizeDelta;
		size = bonusRT.sizeDelta;
		size.x = bonusSize.x + 30f;
		size.y = 44;
		bgRT.sizeDelta = size;
		bgRT.anchoredPosition = new Vector2(mainRT.anchoredPosition.x + mainSize.x + 10, bgRT.anchoredPosition.y);
	}

	private IEnumerator DestroyPopup()
	{
		yield return null;
		PopupManager.Instance.DestoryPopup(this.gameObject);
		if (GameDataManager.Instance.GamePlayMode == GamePlayMode.TestLocalMode || GameDataManager.Instance.GamePlayMode == GamePlayMode.TestLocalGrayMode)
		{
			SceneManager.LoadScene("TestMenuLocal");
		}
		else if (GameDataManager.Instance.GamePlayMode == GamePlayMode.StroyCaveMode)
		{
			SceneManager.LoadScene("MenuCave");
		}
		else
		{
			SceneManager.LoadScene("Menu");
		}
	}
}
