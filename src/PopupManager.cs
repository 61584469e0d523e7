/*
 * Serves as a lazily created, scene-surviving hub for popups, the progress blocker, the info bar
 * and the cloud transition. Each Show method goes through MakePopup, which loads the prefab named
 * after the popup class, lists the copy and returns its component so the caller can set message,
 * function, Target or tab. The popup list, the progress object and the explicit flag together
 * drive IsTouchLock. The cloud screen and its delayed scene load live on the manager, so they
 * outlast the scene switch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// Opens every popup from its prefab under the open scene and keeps it until DestoryPopup or
/// DestroyAllPopup. While a popup or the progress screen is open the screens behind it hold their
/// touches (IsTouchLock); the info bar (UserInfoPopup) does not lock.
/// </summary>
public class PopupManager : MonoBehaviour
{
	private static PopupManager _instance;

	private List<GameObject> popups = new List<GameObject>();
	private GameObject objProgress;
	private GameObject objCloud;
	private UserInfoPopup userInfo;
	private bool isTouchLock;

	/// <summary>
	/// Creating the object adds the component, which runs Awake at once, so the info bar exists
	/// before Instance returns.
	/// </summary>
	public static PopupManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(PopupManager)) as PopupManager;
				if (_instance == null)
				{
					_instance = new GameObject("PopupManager", typeof(PopupManager)).GetComponent<PopupManager>();
				}
			}
			return _instance;
		}
	}

	public bool IsTouchLock
	{
		get
		{
			// Popups destroyed elsewhere, for example by a scene load, compare equal to null and
			// are dropped, so they stop locking.
			popups.RemoveAll(p => p == null);
			return isTouchLock || popups.Count > 0 || objProgress != null;
		}
		// Setting false clears only the explicit flag; open popups or an open progress screen
		// still lock.
		set { isTouchLock = value; }
	}

	/// <summary>
	/// Example: MakePopup&lt;ConfirmPopup&gt;() loads Prefabs/Popup/ConfirmPopup and names the copy
	/// ConfirmPopup, without "(Clone)". A missing prefab makes Instantiate throw before anything is
	/// listed.
	/// </summary>
	private T MakePopup<T>() where T : Component
	{
		GameObject obj = Instantiate(Resources.Load("Prefabs/Popup/" + typeof(T).Name)) as GameObject;
		obj.name = typeof(T).Name;
		popups.Add(obj);
		return obj.GetComponent<T>();
	}

	public void DestoryPopup(GameObject obj)
	{
		// Removing the popup first ends the lock in this frame; Destroy itself takes effect only
		// at the end of the frame.
		popups.Remove(obj);
		Destroy(obj);
	}

	public void DestroyAllPopup()
	{
		foreach (GameObject obj in popups)
		{
			if (obj != null) Destroy(obj);
		}
		popups.Clear();
	}

	public void ShowProgress()
	{
		// Repeated calls keep a single blocker, so one HideProgress ends it. A scene load also
		// destroys it, because it is not kept across scenes.
		if (objProgress == null)
		{
			objProgress = new GameObject("ProgressPopup");
		}
	}

	public void HideProgress()
	{
		if (objProgress != null) Destroy(objProgress);
		objProgress = null;
	}

	public void ShowConfirmPopup(string message, string function)
	{
		ShowConfirmPopup(message, function, null);
	}

	public void ShowConfirmPopup(string message, string function, GameObject target)
	{
		ConfirmPopup popup = MakePopup<ConfirmPopup>();
		popup.message = message;
		popup.function = function;
		popup.Target = target;
	}

	public void ShowBaseShop(SHOP_ITEM_TYPE type)
	{
		// The enum value is the tab index: TYPE_DIA opens tab 1.
		ShowBaseShop((int)type);
	}

	public void ShowBaseShop(int tab)
	{
		MakePopup<ItemShopPopup>().TabIndex = tab;
	}

	public void ShowItemShop(ItemType type, GameObject target)
	{
		GameItemShopPopup popup = MakePopup<GameItemShopPopup>();
		popup.TabIndex = type;
		popup.Target = target;
	}

	public void ShowStarShop(GameObject target)
	{
		MakePopup<GameStarShopPopup>().Target = target;
	}

	public void ShowTreasureShop(GameObject target)
	{
		MakePopup<TreasureShopPopup>().Target = target;
	}

	public void ShowFirstPackagePopup(GameObject target)
	{
		MakePopup<FirstPackagePopup>().Target = target;
	}

	public void ShowPresentBox(GameObject target)
	{
		MakePopup<PresentBoxPopup>();
	}

	public void ShowSettingPopup()
	{
		MakePopup<SettingPopup>();
	}

	public void ShowReviewPopup(string function, GameObject target)
	{
		GameReviewPopup popup = MakePopup<GameReviewPopup>();
		popup.function = function;
		popup.Target = target;
	}

	public void ShowGrayLockPopup(string message, string function, GameObject target)
	{
		GrayLockPopup popup = MakePopup<GrayLockPopup>();
		popup.message = message;
		popup.function = function;
		popup.Target = target;
	}

	public void ShowGrayInfoPopup()
	{
		MakePopup<GameGrayInfoPopup>();
	}

	public void ShowBattleInfoPopup()
	{
		MakePopup<GameBattleInfoPopup>();
	}

	public void ShowHalloweenOpenPopup()
	{
		MakePopup<HalloweenOpenPopup>();
	}

	public void ShowHalloweenRankPopup()
	{
		MakePopup<HalloweenRankPopup>();
	}

	public void ShowHalloweenRankRwdPopup()
	{
		MakePopup<HalloweenRankRwdPopup>();
	}

	public void ShowGameTipPopup(int gameType)
	{
		MakePopup<GameTipPopup>().gameType = gameType;
	}

	public void ShowGameStart()
	{
		MakePopup<GameStartPopup>();
	}

	public void ShowMission(GameObject target, int diaCnt)
	{
		MakePopup<GameMissionPopup>().diaCnt = diaCnt;
	}

	public void ShowGamePause()
	{
		MakePopup<GamePausePopup>();
	}

	public void ShowGameLastChance(GameObject target)
	{
		MakePopup<GameCrashPopup>().Target = target;
	}

	public void ShowGameLastChanceHammer(GameObject target)
	{
		MakePopup<GameLastChanceHammerPopup>().Target = target;
	}

	public void ShowGameLastChanceTime(GameObject target)
	{
		MakePopup<GameLastChanceTimePopup>().Target = target;
	}

	public void ShowGameLastChanceTime2(GameObject target)
	{
		ShowGameLastChanceTime(target);
	}

	public void ShowGameSuccess(GameObject target)
	{
		MakePopup<GameResultSuccessPopup>().Target = target;
	}

	public void ShowGameResult(GameObject target)
	{
		MakePopup<GameClearPopup>().Target = target;
	}

	public void ShowGameSuccess2(GameObject target)
	{
		MakePopup<GameResultSuccessPopup2>().Target = target;
	}

	public void ShowGameResult2(GameObject target)
	{
		MakePopup<GameClearPopup2>().Target = target;
	}

	public void ShowGameFail()
	{
		MakePopup<GameResultFailPopup>();
	}

	/// <summary>
	/// The info bar lives as long as the manager, across scenes; its own Start hides it until a
	/// screen calls ShowMyInfo.
	/// </summary>
	void Awake()
	{
		DontDestroyOnLoad(gameObject);

		GameObject obj = Instantiate(Resources.Load("Prefabs/Popup/UserInfoPopup")) as GameObject;
		obj.name = "UserInfoPopup";
		// The bar is a root object of its own, so it needs its own DontDestroyOnLoad to outlive
		// scene loads.
		DontDestroyOnLoad(obj);
		userInfo = obj.GetComponent<UserInfoPopup>();
	}

	public void ShowMyInfo(bool isFull)
	{
		userInfo.ShowInfo(isFull);
	}

	public void HideMyInfo()
	{
		userInfo.HideInfo();
	}

	public void RefreshMyInfo()
	{
		userInfo.ShowMyInfo();
	}

	/// <summary>
	/// Covers the screen with clouds, loads the scene behind them and keeps them until the new
	/// scene calls HideCloudScreenEvent.
	/// </summary>
	public void ShowCloudScreenEvent(string sceneName)
	{
		// A repeated call reuses the persistent cloud, which keeps covering the new scene until
		// that scene hides it.
		if (objCloud == null)
		{
			objCloud = new GameObject("CloudScreen");
			DontDestroyOnLoad(objCloud);
		}
		StartCoroutine(LoadSceneBehindCloud(sceneName));
	}

	IEnumerator LoadSceneBehindCloud(string sceneName)
	{
		// The coroutine runs on the persistent manager, and the load starts 0.5 s after the call.
		yield return new WaitForSeconds(0.5f);
		SceneManager.LoadScene(sceneName);
	}

	public void HideCloudScreenEvent()
	{
		// Clearing the field lets the next ShowCloudScreenEvent make a fresh cloud.
		if (objCloud != null) Destroy(objCloud);
		objCloud = null;
	}
}
