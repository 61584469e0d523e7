/*
 * Last-chance popup offering a hammer item: using one tells Target to apply it and closes, while
 * lacking one opens the item shop on the hammer tab. Exiting ends the game via Target, or in
 * Halloween mode returns straight to its menu.
 */
using UnityEngine;
using JsonFx.Json;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class GameLastChanceHammerPopup : MonoBehaviour
{
	[HideInInspector]
	public GameObject Target;
	public Text textTitle, textHelp, textBtn;

	void Start()
	{
		textTitle.text = TextManager.Instance.GetText (TextTypeEnum.Text_11_1);
		textHelp.text = TextManager.Instance.GetText (TextTypeEnum.Text_11_2);
		textBtn.text = TextManager.Instance.GetText (TextTypeEnum.Text_11_3);
		PopupManager.Instance.ShowMyInfo ( false );
	}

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

		if ( Target != null )
		{
			// Halloween mode loads its menu scene directly instead of messaging Target; with no
			// Target neither happens and the popup only closes.
			if ( GameDataManager.Instance.GamePlayMode == GamePlayMode.HalloweenMode )
			{
				SceneManager.LoadScene( "HalloweenMenu" );
			}
			else
				Target.SendMessage("ShowGameOver", SendMessageOptions.DontRequireReceiver);
		}
		PopupManager.Instance.DestoryPopup(this.gameObject);
		PopupManager.Instance.HideMyInfo ();
	}

	public void OnClickBtnUseItem()
	{

		SoundManager.Instance.PlayEffect( SoundEType.PS_EFFECT_41 );

		// UseItem reports whether a hammer was spent; otherwise the shop opens with this popup as
		// its Target, and this popup stays open until the player uses a hammer or exits.
		if ( GameDataManager.Instance.UseItem(ItemType.Hammer, 1) )
		{
			if ( Target != null)
			{
				Target.SendMessage("UseCrashItem", false, SendMessageOptions.DontRequireReceiver);
			}
			GameDataManager.Instance.SaveGameData();
			PopupManager.Instance.DestoryPopup(this.gameObject);
			PopupManager.Instance.HideMyInfo ();
		}
		else
		{
			PopupManager.Instance.ShowItemShop( ItemType.Hammer, this.gameObject );
		}
	}

}
