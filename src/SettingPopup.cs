/*
 * Settings popup that toggles music and sound effects, picks a game speed, and shows the app
 * version and user id. Every change is written to csPlayerPrefs first, and Refresh redraws the
 * labels by reading those saved values back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SettingPopup : UnityEngine.MonoBehaviour
{
	public Text textTitle;
	public Text textBgm;
	public Text textEffect;
	public GameObject objLockBgm;
	public GameObject objLockEffect;
	public List<Toggle> speeds;	
	public Text textVersion;
	public Text textId;

	//////////////////////////////////////////////////
	void Start()
	{
		textTitle.text = TextManager.Instance.GetText(TextTypeEnum.Text_14_1);
		textVersion.text = Application.version;
		textId.text = GameDataManager.Instance.UserId;

		// The saved booster value indexes the speed toggles directly, so it must be a valid index
		// into speeds.
		speeds[csPlayerPrefs.GetOptionBooster()].isOn = true;

		Refresh();
	}

	void Update()
	{
		if (Application.platform == RuntimePlatform.WebGLPlayer || Application.platform == RuntimePlatform.Android)
		{
			if (Input.GetKeyUp(KeyCode.Escape))
				OnClickBtnExit();
		}
	}

	public void OnClickBtnExit()
	{
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
	
		PopupManager.Instance.DestoryPopup(this.gameObject);
	}

    public void OnClicBtnBgm()
    {
		bool bgm = csPlayerPrefs.GetOptionBgm();
		// XOR with true flips the saved flag.
		bgm ^= true;
		SoundManager.Instance.OPTION_BGM = bgm;
		csPlayerPrefs.SetOptionBgm(bgm);

		if (bgm)
			SoundManager.Instance.ResumeBGM(SoundBType.PS_BGM_01);
		else
			SoundManager.Instance.PauseBGM();

		Refresh();
	}

	public void OnClicBtnEffect()
	{
		bool eff = csPlayerPrefs.GetOptionEffect();
		eff ^= true;
		SoundManager.Instance.OPTION_EFFECT = eff;
		csPlayerPrefs.SetOptionEffect(eff);
		// The click sound plays after the new effect setting has been applied.
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
		Refresh();
	}

	public void OnValueChangeToggle1(Toggle toggle)
	{
		if (toggle.isOn)
			changeSpeed(0);
	}

	public void OnValueChangeToggle2(Toggle toggle)
	{
		if (toggle.isOn)
			changeSpeed(1);
	}

	public void OnValueChangeToggle3(Toggle toggle)
	{
		if (toggle.isOn)
			changeSpeed(2);
	}

	/// <summary>
	/// Maps the index to Time.timeScale: 0 gives 1x, 1 gives 1.2x, 2 gives 1.5x and anything else
	/// 1x. When idx equals the stored value, for example when Start turns on the saved toggle,
	/// nothing is written and timeScale is left as it is.
	/// </summary>
	private void changeSpeed(int idx)
	{
		int speed = csPlayerPrefs.GetOptionBooster();
		if (speed != idx)
		{
			csPlayerPrefs.SetOptionBooster(idx);

			if (idx == 0)
				Time.timeScale = 1f;
			else if (idx == 1)
				Time.timeScale = 1.2f;
			else if (idx == 2)
				Time.timeScale = 1.5f;
			else
				Time.timeScale = 1f;
		}
        Refresh();
    }

    private void Refresh()
    {
		textBgm.text = csPlayerPrefs.GetOptionBgm() ? "ON" : "OFF";
		textEffect.text = csPlayerPrefs.GetOptionEffect() ? "ON" : "OFF";

		// The lock overlay shows while its option is off.
		objLockBgm.SetActive(!csPlayerPrefs.GetOptionBgm());
		objLockEffect.SetActive(!csPlayerPrefs.GetOptionEffect());
    }
}
