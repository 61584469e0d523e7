/*
 * Drives the card box and the countdown display during play. Start takes the map play time, adding
 * 5 seconds when the plus-time item is used, then picks which widgets to show by play mode and
 * timer mode and sets GameDataManager.PlayTime. Update then counts that time down each frame
 * unless touch is locked, updates the text and bar, and handles a timeout once when it reaches
 * zero. AddCardManager pushes cards onto a capped stack, ContainerCard animates and redraws when
 * the newest card lands, and OnClickBtnRestore hands the top two back to the board.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CardBoxManager : GameDefine {

    /// <summary>
    /// Newest card is last; the list is read and removed in pairs.
    /// </summary>
    List<CardManager> cards = new List<CardManager>();

    public GameBoardManager gameBoardMgr;

    public GameObject objPresent;
    public GameObject objTimeWarning;
    public GameObject objBox;
    public GameObject objTimer;
    public Slider sliderTimer;
    public Image imgSliderBar;
    public Text textTimer;
    public Text textCount;

    public List<GameObject> objCards;
    public List<Image> spCards;

    Animator animator;

    /// <summary>
    /// isTimeOver makes the timeout branch run once per reach of zero. isUseTimeItem records that a
    /// timeout already happened, and nothing here sets it back to false.
    /// </summary>
    bool isTimeOver = false;
    bool isUseTimeItem = false;

    /// <summary>
    /// Caps the stack at eight entries, four pairs, matching the four card slots.
    /// </summary>
    bool isLimitStack = true;

    // Use this for initialization
    void Start () {
        animator = this.GetComponent<Animator>();

        // Also the divisor for the bar ratio in Update; for example 60 becomes 65 with plus time.
        TIMER_MODE_MAX_TIME = GameDataManager.Instance.GameMapInfo.PlayTime;
        if (GameDataManager.Instance.UsePlusTime) {
            TIMER_MODE_MAX_TIME += 5;
        }

        // Battle and Halloween setups are identical: the box and timer are shown, and the fill
        // image stands in for the slider.
        if (GameDataManager.Instance.GamePlayMode == GamePlayMode.BattleMode) {
            objBox.SetActive(true);
            objTimer.SetActive(true);

            GameDataManager.Instance.PlayTime = TIMER_MODE_MAX_TIME;
            sliderTimer.gameObject.SetActive(false);
            imgSliderBar.fillAmount = 1f;
        }
        else if (GameDataManager.Instance.GamePlayMode == GamePlayMode.HalloweenMode) {
            objBox.SetActive(true);
            objTimer.SetActive(true);

            GameDataManager.Instance.PlayTime = TIMER_MODE_MAX_TIME;
            sliderTimer.gameObject.SetActive(false);
            imgSliderBar.fillAmount = 1f;
        }
        else {
            // The present object starts hidden here and is shown later by ContainerCard with
            // isPresent set.
            objPresent.SetActive(false);
            if (GameDataManager.Instance.IsTimerMode) {
                GameDataManager.Instance.PlayTime = TIMER_MODE_MAX_TIME;
                objBox.SetActive(false);
                objTimer.SetActive(true);
                sliderTimer.gameObject.SetActive(true);
                sliderTimer.value = 1f;
            }
            else {
                objBox.SetActive(true);
                objTimer.SetActive(false);
                sliderTimer.gameObject.SetActive(false);
            }
        }

        InitTimer();
    }

    void Update() {
        // While touch is locked, the countdown and the timeout checks pause.
        if (PopupManager.Instance.IsTouchLock) {
            return;
        }

        if (GameDataManager.Instance.IsTimerMode) {
            if (GameDataManager.Instance.PlayTime <= 0) {
                // While the board reports a time skip, no timeout is handled and the time stays at
                // or below zero.
                if (!gameBoardMgr.isTimeSkip()) {
                    if (!isTimeOver) {
                        gameBoardMgr.clearPoison();
                        // In Halloween mode the first timeout offers the second popup. A later
                        // timeout, after isUseTimeItem was set, finishes Halloween instead.
                        if (GameDataManager.Instance.GamePlayMode == GamePlayMode.HalloweenMode) {
                            if (isUseTimeItem) {
                                gameBoardMgr.gameObject.SendMessage("FinishHalloween", SendMessageOptions.DontRequireReceiver);
                            }
                            else {
                                PopupManager.Instance.ShowGameLastChanceTime2(gameBoardMgr.gameObject);
                            }
                        }
                        else {
                            PopupManager.Instance.ShowGameLastChanceTime(gameBoardMgr.gameObject);
                        }

                        isTimeOver = true;
                        isUseTimeItem = true;
                        textTimer.text = "0";
                    }

                    if (GameDataManager.Instance.GamePlayMode == GamePlayMode.HalloweenMode || GameDataManager.Instance.GamePlayMode == GamePlayMode.BattleMode) {
                        imgSliderBar.fillAmount = 0;
                    }
                    else {
                        sliderTimer.value = 0;
                    }
                }
                
            }
            else {
                // Clears the flag once time is above zero again, for example after extra time is
                // granted, so the next timeout is handled again.
                isTimeOver = false;
                // Dividing by timeScale removes slow motion: at timeScale 0.5, a 0.008 s deltaTime
                // subtracts 0.016.
                GameDataManager.Instance.PlayTime -= Time.deltaTime / Time.timeScale;

                // The warning and the sound pitch toggle only when crossing 5 seconds, not every
                // frame.
                if (GameDataManager.Instance.PlayTime < 5f) {
                    if (!objTimeWarning.activeSelf) {
                        SoundManager.Instance.SoundPitch(1.3f);
                        objTimeWarning.SetActive(true);
                    }
                }
                else {
                    if (objTimeWarning.activeSelf) {
                        objTimeWarning.SetActive(false);
                        SoundManager.Instance.SoundPitch(1f);
                    }
                }

                // Adding 1 before truncating shows 5 for 4.3 seconds and 1 during the last second.
                // "0" appears only when the timeout branch sets it.
                textTimer.text = string.Format("{0}", (int)(GameDataManager.Instance.PlayTime + 1));
                if (GameDataManager.Instance.GamePlayMode == GamePlayMode.HalloweenMode || GameDataManager.Instance.GamePlayMode == GamePlayMode.BattleMode) {
                    // For example, 30 seconds left of 60 gives a fill of 0.5.
                    imgSliderBar.fillAmount = GameDataManager.Instance.PlayTime / TIMER_MODE_MAX_TIME;
                }
                else {
                    sliderTimer.value = GameDataManager.Instance.PlayTime / TIMER_MODE_MAX_TIME;
                }
            }
        }
    }

    /// <summary>
    /// Without a present, it only reacts when the given card's Idx matches the newest stacked card;
    /// an empty stack does nothing.
    /// </summary>
    public void ContainerCard(CardManager cardMgr, bool isPresent) {
        if (isPresent) {
                objPresent.SetActive(true);
        } else {
            if(cards.Count > 0) {
                if (cards[cards.Count - 1].Idx == cardMgr.Idx) {
                    animator.SetTrigger("BoxContain");
                    RefreshCard();
                }
            }
        }
    }

    /// <summary>
    /// Sets the initial labels. Unlike Update, it shows the time without +1, so 65 shows "65". The
    /// non-timer modes hide all four slots and show the pair count.
    /// </summary>
    void InitTimer() {
        if (GameDataManager.Instance.GamePlayMode == GamePlayMode.HalloweenMode) {
            textTimer.text = string.Format("{0}", (int)GameDataManager.Instance.PlayTime);
        }
        else if (GameDataManager.Instance.GamePlayMode == GamePlayMode.BattleMode) {
            textTimer.text = string.Format("{0}", (int)GameDataManager.Instance.PlayTime);

            for (int i = 0; i < 4; i++) {
                objCards[i].SetActive(false);
            }
            textCount.text = string.Format("{0}", cards.Count / 2);
        }
        else if (GameDataManager.Instance.IsTimerMode) {
            textTimer.text = string.Format("{0}", (int)GameDataManager.Instance.PlayTime);
        }
        else {
            for (int i = 0; i < 4; i++) {
                objCards[i].SetActive(false);
            }
            textCount.text = string.Format("{0}", cards.Count / 2);
        }
    }

    /// <summary>
    /// Redraws the slots only in the standard non-timer mode; every other mode returns early.
    /// </summary>
    void RefreshCard() {
        if (GameDataManager.Instance.GamePlayMode == GamePlayMode.HalloweenMode) {
            return;
        }

        if (GameDataManager.Instance.GamePlayMode == GamePlayMode.BattleMode) {
            return;
        }

        if (GameDataManager.Instance.IsTimerMode) {
            return;
        }

        for (int i = 0; i < 4; i++) {
            // Slot i shows the last card of each of the newest four pairs. With 5 cards, slots 0
            // to 2 show indices 4, 2 and 0, and slot 3 (index -1) is hidden; the count shows 5/2 =
            // 2.
            int cardIdx = cards.Count - i * 2 - 1;
            if (cardIdx >= 0) {
                objCards[i].SetActive(true);
                // Sprite names are zero-padded to three digits, so CardNum 7 becomes "card_007".
                spCards[i].sprite = gameBoardMgr.GetSpriteCard(string.Format("card_{0:D3}", cards[cardIdx].CardNum));
            }
            else {
                objCards[i].SetActive(false);
            }
        }
        textCount.text = string.Format("{0}", cards.Count / 2);
    }

    public void OnClickBtnRestore() {
        if (GameDataManager.Instance.IsTimerMode) {
            return;
        }

        // Needs at least one full pair, and item1 must not be pressed.
        if (cards.Count >= 2 && !gameBoardMgr.gameItem1.ItemPressed) {
            CardManager card1 = cards[cards.Count - 1];
            CardManager card2 = cards[cards.Count - 2];

            gameBoardMgr.RestoreCard(card1, card2);

            // The pair is dropped from the stack only after the board has restored it.
            cards.RemoveRange(cards.Count - 2, 2);
            RefreshCard();
        }
    }

    public void AddCardManager(CardManager cardMgr) {
        // A full stack loses its oldest entry first, so eight becomes seven before the add.
        if (isLimitStack && cards.Count >= 8) {
            cards.RemoveAt(0);
        }

        cards.Add(cardMgr);
    }
}
