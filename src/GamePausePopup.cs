/*
 * Pause menu: resume, or Android's back key, just closes the popup, while retry and stop record
 * the choice in MenuType and then leave for a menu scene chosen by play mode.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class GamePausePopup : MonoBehaviour
{
	public Text textTitle;
	public Text textResume;
	public Text textRetry;
	public Text textStop;

	void Start()
	{
		textTitle.text = TextManager.Instance.GetText (TextTypeEnum.Text_5_1);
		textResume.text = TextManager.Instance.GetText (TextTypeEnum.Text_5_2);
		textRetry.text = TextManager.Instance.GetText (TextTypeEnum.Text_5_3);
		textStop.text = TextManager.Instance.GetText (TextTypeEnum.Text_5_4);
	}

	void Update()
	{
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape))
		{
			OnClickBtnResume();
		}
	}

	public void OnClickBtnResume()
	{
		csDebug.d("####### BtnResume" );
		SoundManager.Instance.PlayEffect( SoundEType.PS_EFFECT_41 );
		PopupManager.Instance.DestoryPopup(this.gameObject);
	}

	public void OnClickBtnRetry()
	{
		SoundManager.Instance.PlayEffect( SoundEType.PS_EFFECT_41 );

		GameDataManager.Instance.MenuType = MenuCreateType.Retry;
		StartCoroutine( DestroyPopup() );
	}

	public void OnClickBtnExit()
	{
		SoundManager.Instance.PlayEffect( SoundEType.PS_EFFECT_41 );

		GameDataManager.Instance.MenuType = MenuCreateType.Stop;
		StartCoroutine( DestroyPopup() );
	}

	IEnumerator DestroyPopup()
	{
		// Waits one frame, so the popup is destroyed and the scene loaded after the current click
		// handling finishes.
		yield return null;

		PopupManager.Instance.DestoryPopup(this.gameObject);

		// Both test modes go to TestMenuLocal, story cave mode to MenuCave, Halloween to
		// HalloweenMenu, and any other mode to Menu; retry and stop load the same scene and differ
		// only in MenuType.
		if ( GameDataManager.Instance.GamePlayMode == GamePlayMode.TestLocalMode ||
			GameDataManager.Instance.GamePlayMode == GamePlayMode.TestLocalGrayMode )
		{
			SceneManager.LoadScene("TestMenuLocal");
		}
		else if ( GameDataManager.Instance.GamePlayMode == GamePlayMode.StroyCaveMode )
		{
			SceneManager.LoadScene("MenuCave");
		}
		else if ( GameDataManager.Instance.GamePlayMode == GamePlayMode.HalloweenMode )
		{
			SceneManager.LoadScene("HalloweenMenu");
		}
		else
		{
			SceneManager.LoadScene("Menu");
		}
	}
}
