/*
 * Failure result popup: retry or exit, or Android's back key which counts as exit, stores the
 * choice in MenuType, closes at once and loads a menu scene by play mode.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class GameResultFailPopup : MonoBehaviour
{
	void Update()
	{
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape))
		{
			OnClickBtnExit();
		}
	}

	public void OnClickBtnExit()
	{
		SoundManager.Instance.PlayEffect( SoundEType.PS_EFFECT_41 );
		GameDataManager.Instance.MenuType = MenuCreateType.Stop;
		Destroy();
	}

	public void OnClickBtnReStart()
	{
		SoundManager.Instance.PlayEffect( SoundEType.PS_EFFECT_41 );
		GameDataManager.Instance.MenuType = MenuCreateType.Retry;
		Destroy();
	}

	private void Destroy()
	{
		PopupManager.Instance.DestoryPopup(this.gameObject);

		// Test modes go to TestMenuLocal, story cave to MenuCave, and every other mode, Halloween
		// included, to Menu.
		if ( GameDataManager.Instance.GamePlayMode == GamePlayMode.TestLocalMode ||
			GameDataManager.Instance.GamePlayMode == GamePlayMode.TestLocalGrayMode )
		{
			SceneManager.LoadScene("TestMenuLocal");
		}
		else if ( GameDataManager.Instance.GamePlayMode == GamePlayMode.StroyCaveMode )
		{
			SceneManager.LoadScene("MenuCave");
		}
		else
		{
			SceneManager.LoadScene("Menu");
		}
	}
}
