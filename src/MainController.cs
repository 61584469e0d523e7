using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;
using JsonFx.Json;

public class MainController : BaseController {

	public Text		textVersion		= null;
	public Text		textStart		= null;
	public Image	imgTitle		= null;
	public GameObject	objButtons			= null;
	public GameObject	objButtonTest			= null;

	private string	mode			= "real";
	
	protected override void Awake()
	{
		textVersion.text = Application.version;
	}

	protected override void Start()
	{
		base.Start ();

		textStart.text = TextManager.Instance.GetText (TextTypeEnum.Text_3_9);
		if (Application.systemLanguage != SystemLanguage.Korean)
			imgTitle.sprite = Resources.Load ("_Textures/Title/en_logo", typeof(Sprite)) as Sprite;

		GameDataManager.Instance.IsPackageShow = false;
		GameDataManager.Instance.MenuType = MenuCreateType.Init;

		GPGSControlManager.Instance.Target = this.gameObject;

		objButtons.SetActive (false);

		StartCoroutine (FinishIntroAnimation ());

		SoundManager.Instance.PlayBGM (SoundBType.PS_BGM_01, true);
	}

	protected override void Update() 
	{
		base.Update ();

		if (PopupManager.Instance.IsTouchLock) return;

		if (Application.platform == RuntimePlatform.Android)
		{
			if(Input.GetKeyUp (KeyCode.Escape))
			{
				ShowDestroyPopup();
			}
		}
	}

	private void ShowDestroyPopup()
	{
		if (!objButtons.activeSelf) return;
		PopupManager.Instance.ShowConfirmPopup (TextManager.Instance.GetConfirm (ConfirmTypeEnum.Confirm_10), "OnDestroyApp", this.gameObject);
	}

	public void OnDestroyApp(bool isOk)
	{
		if (isOk) Application.Quit();
	}

	IEnumerator FinishIntroAnimation() 
	{
		yield return new WaitForSeconds (2.5f);

		PopupManager.Instance.ShowProgress ();

		// 버전체크
		RequestVersion ();

	}

	private void StartGoogleLogin() 
	{
		if (GPGSControlManager.Instance.IsLogin) 
		{
			objButtons.SetActive (true);
			RequestInfo ();
		} 
		else
		{
			GPGSControlManager.Instance.Login ();
		}
	}

	public void BtnStartGame()
	{
		GameDataManager.Instance.GamePlayMode = GamePlayMode.StroyMode;

		SoundManager.Instance.PlayEffect (SoundEType.PS_EFFECT_41);
		SceneManager.LoadScene ("Menu");
	}

	public void BtnTestGPGS()
	{
		SoundManager.Instance.PlayEffect (SoundEType.PS_EFFECT_41);

		SceneManager.LoadScene("TestGPGS");
	}

	public void BtnTestLocal()
	{
		SoundManager.Instance.PlayEffect (SoundEType.PS_EFFECT_41);

		SceneManager.LoadScene("TestMenuLocal");
	}

	public void BtnTestServer()
	{
		SoundManager.Instance.PlayEffect (SoundEType.PS_EFFECT_41);

		SceneManager.LoadScene("TestMenuServer");
	}

	public void OnClickBtnTest()
	{
		SoundManager.Instance.PlayEffect (SoundEType.PS_EFFECT_41);
		SceneManager.LoadScene("Test");
	}


	private void RequestVersion()
	{
		csNetworkManager.Instance.ClearParam ();

		Dictionary<string, object> jsonData = new Dictionary<string, object> ();
		jsonData.Add("enc", 1);

		Dictionary<string, object> data = new Dictionary<string, object> ();
		data.Add ("id", GameDataManager.Instance.UserId);
		string jsonStr = JsonWriter.Serialize(data);
		jsonData.Add("data", csNetworkManager.Instance.Encrypt(jsonStr));

		string outData = JsonWriter.Serialize(jsonData);

		csNetworkManager.Instance.AddParam ("jsonData", outData);
		csNetworkManager.Instance.Request (RequestType._ver, this.gameObject);
	}
		
	private void RequestInfo() 
	{
		if (string.IsNullOrEmpty (GameDataManager.Instance.UserId))
		{
			RequestSearchId ();
		}
		else if (string.IsNullOrEmpty (GameDataManager.Instance.UserNick))
		{
			RequestSearchNick ();
		}
		else if (!string.IsNullOrEmpty (GPGSControlManager.Instance.UserName) && 
			!GPGSControlManager.Instance.UserName.Equals (GameDataManager.Instance.UserNick))
		{
			GameDataManager.Instance.UserNick = GPGSControlManager.Instance.UserName;
			RequestUpdateNick();
		}
		else
		{
			RequestMailCount();
		}
	}

	private void RequestSearchId()
	{
		csNetworkManager.Instance.ClearParam ();

		csNetworkManager.Instance.Request (RequestType.id, this.gameObject);
	}

	private void RequestSearchNick()
	{
		csNetworkManager.Instance.ClearParam ();

		Dictionary<string, object> jsonData = new Dictionary<string, object> ();
		jsonData.Add("enc", 0);

		Dictionary<string, object> data = new Dictionary<string, object> ();
		data.Add ("id", GameDataManager.Instance.UserId);
		jsonData.Add ("data", data);

		string outData = JsonWriter.Serialize(jsonData);

		csNetworkManager.Instance.AddParam ("jsonData", outData);
		csNetworkManager.Instance.Request (RequestType._join, this.gameObject);
	}

	private void RequestUpdateNick()
	{
		csNetworkManager.Instance.ClearParam ();

		Dictionary<string, object> jsonData = new Dictionary<string, object> ();
		jsonData.Add("enc", 0);

		Dictionary<string, object> data = new Dictionary<string, object> ();
		data.Add ("id", GameDataManager.Instance.UserId);
		data.Add ("nick", GameDataManager.Instance.UserNick);
		jsonData.Add ("data", data);

		string outData = JsonWriter.Serialize(jsonData);

		csNetworkManager.Instance.AddParam ("jsonData", outData);
		csNetworkManager.Instance.Request (RequestType._nick, this.gameObject);
	}

	private void RequestMailCount()
	{
		csNetworkManager.Instance.ClearParam ();

		Dictionary<string, object> jsonData = new Dictionary<string, object> ();
		jsonData.Add("enc", 1);

		Dictionary<string, object> data = new Dictionary<string, object> ();
		data.Add ("id", GameDataManager.Instance.UserId);
		string jsonStr = JsonWriter.Serialize(data);
		jsonData.Add("data", csNetworkManager.Instance.Encrypt(jsonStr));

		string outData = JsonWriter.Serialize(jsonData);

		csNetworkManager.Instance.AddParam ("jsonData", outData);
		csNetworkManager.Instance.Request (RequestType._mail_count, this.gameObject);
	}

	public void	OnFunctionVersionUp(bool isOk)
	{
		SoundManager.Instance.PlayEffect (SoundEType.PS_EFFECT_41);
		if (isOk)
		{
			#if UNITY_ANDROID
			Application.OpenURL("market://details?id=com.example.mahjong");
			#endif
		}
		else
		{
			Application.Quit ();
		}
	}

	public void RecvSuccess(Dictionary<string, object> dic)
	{
		RequestType requestType = csNetworkManager.Instance.Type;

		if (requestType == RequestType._ver)
		{
			VersionData versionData = new VersionData (dic);
			versionData.ShowLog ();

			System.Version serverVersion = new System.Version ();
			System.Version localVersion = new System.Version (Application.version);

			#if UNITY_ANDROID
			serverVersion = new System.Version (versionData.AndroidVersion);
			#endif

			int stageCnt = int.Parse (versionData.StageCount.Replace (".", string.Empty));

			if ("test".Equals (versionData.mode))
			{
				objButtonTest.SetActive (true);
			}
			else
			{
				objButtonTest.SetActive (false);
			}

			if (stageCnt >= GameDefine.MAX_STAGE_CNT)
			{
				GameDataManager.Instance.MaxGameStage = stageCnt;
			}
			else
			{
				GameDataManager.Instance.MaxGameStage = GameDefine.MAX_STAGE_CNT;
			}

			GameDataManager.Instance.HalloweenModeYN = versionData.spd;

			if (serverVersion > localVersion)
			{
				PopupManager.Instance.HideProgress ();
				PopupManager.Instance.ShowConfirmPopup
				(
					TextManager.Instance.GetConfirm (ConfirmTypeEnum.Confirm_5),
					"OnFunctionVersionUp",
					this.gameObject 
				);
			}
			else
			{
				StartGoogleLogin ();
			}
		}
		else if (requestType == RequestType.id)
		{
			SearchIdData data = new SearchIdData (dic);

			GameDataManager.Instance.UserId = data.Id;
			GameDataManager.Instance.SaveGameData();
			
			RequestSearchNick ();
		}
		else if (requestType == RequestType._join)
		{
			SearchNickData nickData = new SearchNickData (dic);

			if (string.IsNullOrEmpty (GPGSControlManager.Instance.UserName)) 
			{
				GameDataManager.Instance.UserNick = nickData.Nick;
				GameDataManager.Instance.SaveGameData ();

				RequestMailCount ();
			}
			else
			{
				GameDataManager.Instance.UserNick = GPGSControlManager.Instance.UserName;
				RequestUpdateNick ();
			}
		}
		else if (requestType == RequestType._nick)
		{
			UpdateNickData nickData = new UpdateNickData (dic);
			if (nickData.Up == 1)
			{
				GameDataManager.Instance.SaveGameData ();
			}
			RequestMailCount ();
		}
		else if (requestType == RequestType._mail_count)
		{
			NetMailCountData mailCountData = new NetMailCountData (dic);
			GameDataManager.Instance.MailCount = mailCountData.Cnt;
			FinishNetwork ();
		}
	}

	public void RecvFail(Dictionary<string, object> dic)
	{
		csDebug.d ("Net Error [" + dic ["error"] + "]");

		FinishNetwork ();
	}

	private void FinishNetwork()
	{
		PopupManager.Instance.HideProgress ();

		objButtons.SetActive (true);
	}

	public void GPGSLoginResult(bool isLogin) 
	{
		RequestInfo();
	}
}
