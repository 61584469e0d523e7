/*
 * Counts consecutive combos and shows the count with a draining gauge. The combo resets when
 * MAX_COMBO_WAIT_TIME passes in real time without AddCombo, and the timer pauses while
 * PopupManager holds the touch lock.
 */
using UnityEngine;
using UnityEngine.UI;

public class ComboManager : GameDefine {
	public GameBoardManager boardMgr;

	public Text labelComboCount;
	public Image imgGage;

	private int containCardCnt;
	private float comboTime;
	private int comboCount;

	private Animator animator;

	// Use this for initialization
	void Start () {
		// InitCombo runs before animator is fetched, so this first reset skips the animator
		// trigger.
		InitCombo ();
		animator = GetComponent<Animator> ();

	}
	
	// Update is called once per frame
	void Update () {
		if (PopupManager.Instance.IsTouchLock)
			return;

		if (ComboCount > 0 && comboTime > 0f) {
			comboTime -= (Time.deltaTime / Time.timeScale);
			imgGage.fillAmount = comboTime / GameDefine.MAX_COMBO_WAIT_TIME;

			if (comboTime <= 0f) {
				InitCombo();
			}
		}
	}

	public void InitCombo() {
		ComboCount = 0;
	}

	public void PlayBombSound() {
		// Combo n plays PS_EFFECT_164 + (n - 1), clamped to PS_EFFECT_164..PS_EFFECT_178: combo 3
		// gives 166, combo 0 or 1 gives 164, and combo 20 gives 178.
		SoundEType index = SoundEType.PS_EFFECT_164 + (ComboCount - 1);
		if (index < SoundEType.PS_EFFECT_164) {
			index = SoundEType.PS_EFFECT_164;
		}
		else if (index > SoundEType.PS_EFFECT_178) {
			index = SoundEType.PS_EFFECT_178;	
		}

		SoundManager.Instance.PlayEffect(index);
		SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_73);
	}

	public void AddCombo() {
		ComboCount++;

		int bonusCnt = 5;
		if (GameDataManager.Instance.GamePlayMode == GamePlayMode.HalloweenMode) {
			bonusCnt = 3;
		}

		// Every fifth combo, or every third in Halloween mode, calls ShowComboBonus; each
		// increment also refills the timer through the setter.
		if (ComboCount % bonusCnt == 0) {
			boardMgr.ShowComboBonus();
		}
	}

	public int ComboCount {
		get{
			return comboCount;
		}
		set {
			comboCount = value;

			if (comboCount > 0) {
				comboTime = GameDefine.MAX_COMBO_WAIT_TIME;
			} else {
				comboTime = 0f;
				imgGage.fillAmount = 0f;
			}

			labelComboCount.text = string.Format("{0}", comboCount);

			if (animator != null) {
				if (value == 0) {
					animator.SetTrigger ("NumberChange");
				}
				else {
					animator.SetTrigger ("AllChange");
				}
			}
		}
	}
}
