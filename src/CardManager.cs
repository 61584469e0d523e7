/*
 * Drives one card tile on the board. The MapData setter decodes a level value into a card type, a
 * number and sprites, and the CardType, CardNum, IsGoldMode and GemType setters each repaint part
 * of the card through gameBoardMgr.GetSpriteCard. Idx turns a board index into a sibling index
 * that Start and TouchCard apply, so higher floors and selected cards draw on top. Question cards
 * flip through animator triggers and the public aniCardFront/aniCardBack steps, while
 * rotateWaitTime times how long a revealed one stays face up. Several setters overwrite the same
 * images, so the order in which they are assigned decides what is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardManager : GameDefine {
	public Image spriteCardBg;
	public Image spriteCardIcon, spriteSpecialIcon, spriteCardHide, spriteSelect;
	public Image imgGem;

	[HideInInspector]
	public GameBoardManager gameBoardMgr;

	private Animator animator;
	private Transform MyTransform;

	private Vector3 _curPosition;
	private int _idx, _mapData, _cardNum;
	/// <summary>
	/// Position of the card within its floor, computed by the Idx setter from the y and x derived
	/// from Idx.
	/// </summary>
	private int drawIdx;
	private CardType _cardType;
	private CardState _cardState;
	private bool _isShowEasy, isHintOn;
    
	private int destroyScore;
	private bool isSelected;

	/// <summary>
	/// Draw order the card rests at; set only by the Idx setter and applied in Start and when the
	/// card is deselected.
	/// </summary>
	private int siblingIndex;

	private bool _isGoldMode;
	private GemType _gemType;

	private bool _grayOn, _rotateOn;

	/// <summary>
	/// Seconds left before a revealed question card turns back. It starts at -1, and TouchCard
	/// treats any negative value as face down, so it starts the front flip instead of refreshing
	/// the timer.
	/// </summary>
	private float rotateWaitTime = -1f;

	// Use this for initialization
	void Awake () {
		MyTransform = gameObject.transform;
		animator = GetComponent<Animator>();
		// Setting NONE only hides imgGem and does not read gameBoardMgr, which this class never
		// assigns itself.
		GemType = GemType.NONE;
	}

	void Start () {
		// Applies the draw order computed by the Idx setter, so Idx has to be set before Start
		// runs or the card is placed at sibling index 0.
		MyTransform.SetSiblingIndex (siblingIndex);
	}

	// Update is called once per frame
	void Update () {
		// The countdown only runs for a question card that is face up (timer positive) and not
		// held. Dividing by Time.timeScale keeps the wait in real seconds when the game is slowed
		// or sped up.
		if (IsQuestionCard && rotateWaitTime > 0f && isSelected == false) {
			rotateWaitTime -= Time.deltaTime / Time.timeScale;
			if (rotateWaitTime <= 0f) {
				// After this the timer stays at or below zero, so Update does not fire again until
				// aniCardFront4 re-arms it.
				StartAniCardRotateBack();
			}
		}
	}

	public void ShakeCard() {
		animator.SetTrigger ("aniCardShake");
	}

	public void TouchCard(bool isTouch) {
		if (isTouch) {
			isSelected = true;
			// While selected, the card is lifted by MAX_MAP_TOTAL_ARRAY_CNT so it draws above
			// cards at their resting index. Deselecting restores the saved siblingIndex.
			MyTransform.SetSiblingIndex(GameDefine.MAX_MAP_TOTAL_ARRAY_CNT + siblingIndex);

			if (IsQuestionCard) {
				// A face-up question card (timer not negative) only plays the select animation and
				// restarts its wait. A face-down one starts the front flip, and aniCardFront4
				// later shows the selection frame.
				if (rotateWaitTime >= 0f) {
					animator.SetTrigger ("aniCardSelect");
					spriteSelect.gameObject.SetActive(true);
					rotateWaitTime = GameDefine.REVERSE_WAIT_TIME;
				}
				else {
					StartAniCardRotateFront();
				}
			}
			else {
				spriteSelect.gameObject.SetActive(true);
				animator.SetTrigger ("aniCardSelect");
			}
		}
		else {
			isSelected = false;
			spriteSelect.gameObject.SetActive(false);
			MyTransform.SetSiblingIndex(siblingIndex);
		}
	}

	void StartAniCardRotateFront() {
		animator.SetTrigger ("aniCardFront");
	}

	void StartAniCardRotateBack() {
		animator.SetTrigger ("aniCardBack");
	}

	/// <summary>
	/// Front flip steps: each one swaps the background sprite and resizes the Image to it. Step 3
	/// adds dust at CurPosition. Step 4 restores the plain face, shows the icon and selection, and
	/// arms rotateWaitTime so Update can turn the card back.
	/// </summary>
	public void aniCardFront1() {
		spriteCardBg.sprite = gameBoardMgr.GetSpriteCard("card_009_1");
		spriteCardBg.SetNativeSize();
	}

	public void aniCardFront2() {
		spriteCardBg.sprite = gameBoardMgr.GetSpriteCard("card_009_2");
		spriteCardBg.SetNativeSize();
	}

	public void aniCardFront3() {
		spriteCardBg.sprite = gameBoardMgr.GetSpriteCard("card_009_3");
		spriteCardBg.SetNativeSize();
		GameEffectManager.Instance.ShowDust (CurPosition);
	}

	public void aniCardFront4() {
		spriteCardBg.sprite = gameBoardMgr.GetSpriteCard("card_000");
		spriteCardBg.SetNativeSize();
		spriteCardIcon.gameObject.SetActive(true);
		spriteSelect.gameObject.SetActive(true);
		rotateWaitTime = GameDefine.REVERSE_WAIT_TIME;
	}

	/// <summary>
	/// Back flip steps mirror the front ones. Step 1 hides the icon and selection first, step 3
	/// plays dust, and step 4 leaves the same background the CardType setter gives a question card.
	/// The timer is not touched, so the next touch flips the card forward.
	/// </summary>
	public void aniCardBack1() {
		spriteCardIcon.gameObject.SetActive(false);
		spriteSelect.gameObject.SetActive(false);
		spriteCardBg.sprite = gameBoardMgr.GetSpriteCard("card_009_5");
		spriteCardBg.SetNativeSize();
	}

	public void aniCardBack2() {
		spriteCardBg.sprite = gameBoardMgr.GetSpriteCard("card_009_6");
		spriteCardBg.SetNativeSize();
	}

	public void aniCardBack3() {
		spriteCardBg.sprite = gameBoardMgr.GetSpriteCard("card_009_7");
		spriteCardBg.SetNativeSize();
		GameEffectManager.Instance.ShowDust (CurPosition);
	}

	public void aniCardBack4() {
		spriteCardBg.sprite = gameBoardMgr.GetSpriteCard("card_009");
		spriteCardBg.SetNativeSize();
	}

	public int Idx {
		get{
			return _idx;
		}
		set {
			_idx = value;

			// GameUtils derives floor, x and y from the index. This setter only stores
			// siblingIndex and never moves the transform itself.
			int floor = GameUtils.GetIdxToF(value);
			int x = GameUtils.GetIdxToX(value);
			int y = GameUtils.GetIdxToY (value);
			// drawIdx is built from csMath.getAllSum over the row and column taken from Idx; floor
			// then adds a block of MAX_MAP_FLOOR_ARRAY_CNT so each higher floor draws above the
			// lower ones.
			drawIdx = csMath.getAllSum(0, y);
			drawIdx += csMath.getAllSum(y, x);

			// Example: floor 2 with drawIdx 7 gives 2 * MAX_MAP_FLOOR_ARRAY_CNT + 7.
			siblingIndex = floor * GameDefine.MAX_MAP_FLOOR_ARRAY_CNT + drawIdx;
		}
	}
	
	/// <summary>
	/// Values are read in bands of ten starting at 11: band n covers 1 + n*10 through 10 + n*10.
	/// For example, 45 falls in 41..50 and becomes CARD_FORK with CardNum 2403. Values 1 to 10,
	/// values above 260, and values of zero or below all become CARD_NORMAL with CardNum equal to
	/// the value.
	/// </summary>
	public int MapData {
		get{
			return _mapData;
		}
		set {
			_mapData = value;

			bool iconOff = false;

			// CardNum codes from 2400 up are not below 1000, so the CardNum setter loads no icon
			// for them and each band assigns spriteCardIcon itself.
			if (value >= 1 + 1 * 10 && value < 1 + 2 * 10) {
				CardType = CardType.CARD_ICEBAR;
				CardNum = 2400;
				spriteCardIcon.sprite = gameBoardMgr.GetSpriteCard("card_415");

			} else if (value >= 1 + 2 * 10 && value < 1 + 3 * 10) {
				CardType = CardType.CARD_ICEBAR2;
				CardNum = 2401;
				spriteCardIcon.sprite = gameBoardMgr.GetSpriteCard("card_416");

			} else if (value >= 1 + 3 * 10 && value < 1 + 4 * 10) {
				CardType = CardType.CARD_GLOVE;
				CardNum = 2402;
				spriteCardIcon.sprite = gameBoardMgr.GetSpriteCard("card_406");
				
			} else if (value >= 1 + 4 * 10 && value < 1 + 5 * 10) {
				CardType = CardType.CARD_FORK;
				CardNum = 2403;
				spriteCardIcon.sprite = gameBoardMgr.GetSpriteCard("card_407");
				
			} else if (value >= 1 + 5 * 10 && value < 1 + 6 * 10) {
				iconOff = true;
				CardNum = 2404;
				CardType = CardType.CARD_WOOD;
				
			} else if (value >= 1 + 6 * 10 && value < 1 + 7 * 10) {
				// The ice, ice2 and question bands leave CardNum and the icon sprite as they were;
				// the ice types get their overlay sprite from the CardType setter.
				CardType = CardType.CARD_ICE;
				
			} else if (value >= 1 + 7 * 10 && value < 1 + 8 * 10) {
				CardType = CardType.CARD_KEY_BRONZE;
				CardNum = 2405;
				spriteCardIcon.sprite = gameBoardMgr.GetSpriteCard("card_401");
				
			} else if (value >= 1 + 8 * 10 && value < 1 + 9 * 10) {
				CardType = CardType.CARD_BUNDLE_BRONZE;
				CardNum = 2406;
				spriteCardIcon.sprite = gameBoardMgr.GetSpriteCard("card_400");
				
			} else if (value >= 1 + 9 * 10 && value < 1 + 10 * 10) {
				CardType = CardType.CARD_KEY_SILVER;
				CardNum = 2407;
				spriteCardIcon.sprite = gameBoardMgr.GetSpriteCard("card_403");
				
			} else if (value >= 1 + 10 * 10 && value < 1 + 11 * 10) {
				CardType = CardType.CARD_BUNDLE_SILVER;
				CardNum = 2408;
				spriteCardIcon.sprite = gameBoardMgr.GetSpriteCard("card_402");
				
			} else if (value >= 1 + 11 * 10 && value < 1 + 12 * 10) {
				CardType = CardType.CARD_KEY_GOLD;
				CardNum = 2409;
				spriteCardIcon.sprite = gameBoardMgr.GetSpriteCard("card_405");
				
			} else if (value >= 1 + 12 * 10 && value < 1 + 13 * 10) {
				CardType = CardType.CARD_BUNDLE_GOLD;
				CardNum = 2410;
				spriteCardIcon.sprite = gameBoardMgr.GetSpriteCard("card_404");
				
			} else if (value >= 1 + 13 * 10 && value < 1 + 14 * 10) {
				CardType = CardType.CARD_LIGHTNING_BRONZE;
				CardNum = 2411;
				spriteCardIcon.sprite = gameBoardMgr.GetSpriteCard("card_410");

			} else if (value >= 1 + 14 * 10 && value < 1 + 15 * 10) {
				CardType = CardType.CARD_LIGHTNING_SILVER;
				CardNum = 2412;
				spriteCardIcon.sprite = gameBoardMgr.GetSpriteCard("card_409");

			} else if (value >= 1 + 15 * 10 && value < 1 + 16 * 10) {
				CardType = CardType.CARD_LIGHTNING_GOLD;
				CardNum = 2413;
				spriteCardIcon.sprite = gameBoardMgr.GetSpriteCard("card_408");

			} else if (value >= 1 + 16 * 10 && value < 1 + 17 * 10) {
				CardType = CardType.CARD_HAMMER_BRONZE;
				CardNum = 2414;
				spriteCardIcon.sprite = gameBoardMgr.GetSpriteCard("card_413");

			} else if (value >= 1 + 17 * 10 && value < 1 + 18 * 10) {
				CardType = CardType.CARD_HAMMER_SILVER;
				CardNum = 2415;
				spriteCardIcon.sprite = gameBoardMgr.GetSpriteCard("card_412");

			} else if (value >= 1 + 18 * 10 && value < 1 + 19 * 10) {
				CardType = CardType.CARD_HAMMER_GOLD;
				CardNum = 2416;
				spriteCardIcon.sprite = gameBoardMgr.GetSpriteCard("card_411");

			} else if (value >= 1 + 19 * 10 && value < 1 + 20 * 10) {
				CardType = CardType.CARD_TORNADO;
				CardNum = 2417;
				spriteCardIcon.sprite = gameBoardMgr.GetSpriteCard("card_414");

			} else if (value >= 1 + 20 * 10 && value < 1 + 21 * 10) {
				iconOff = true;
				CardType = CardType.CARD_QUESTION;

			} else if (value >= 1 + 21 * 10 && value < 1 + 22 * 10) {
				CardType = CardType.CARD_ICE2;

			} else if (value >= 1 + 22 * 10 && value < 1 + 23 * 10) {
				iconOff = true;
				CardType = CardType.CARD_BLOCK;
				CardNum = 2420;

			} else if (value >= 1 + 23 * 10 && value < 1 + 24 * 10) {
				spriteCardIcon.sprite = gameBoardMgr.GetSpriteCard("card_012");
				CardType = CardType.CARD_DIA;
				CardNum = 2421;

			} else if (value >= 1 + 24 * 10 && value < 1 + 25 * 10) {
				spriteCardIcon.sprite = gameBoardMgr.GetSpriteCard("card_417");
				CardType = CardType.CARD_HAMMER;
				CardNum = 2422;

			} else if (value >= 1 + 25 * 10 && value < 1 + 26 * 10) {
				spriteCardIcon.sprite = gameBoardMgr.GetSpriteCard("card_418");
				CardType = CardType.CARD_STONE_HAMMER;
				CardNum = 2423;

			} else {
				// Example: value 7 gives CARD_NORMAL and CardNum 7, whose setter loads sprite
				// card_007.
				CardNum = value;
				CardType = CardType.CARD_NORMAL;
			}

			// Only the wood, question and block bands hide the icon; every other band, normal
			// cards included, shows it.
			spriteCardIcon.gameObject.SetActive(!iconOff);

			// Zero or negative marks the card dead and deactivates its GameObject; the type and
			// number decoded above are still stored.
			if (value > 0) {
				CardState = CardState.CARD_INIT;
				gameObject.SetActive(true);
			}
			else {
				CardState = CardState.CARD_DIE;
				gameObject.SetActive(false);
			}
		}
	}

	public int CardNum {
		get{
			return _cardNum;
		}
		set{
			_cardNum = value;
			// Only numbers below 1000 map to an icon, zero-padded to three digits (42 gives
			// card_042). Special codes from 2400 up leave the current icon untouched.
			if (value < 1000) {
				spriteCardIcon.sprite = gameBoardMgr.GetSpriteCard("card_" + string.Format("{0:D3}", value));
			}
		}
	}

	public CardType CardType {
		get{
			return _cardType;
		}
		set {
			// Picks the background for each type. The ice, ice2 and default branches read
			// IsGoldMode, so IsGoldMode has to be set before CardType for those branches to use
			// the gold frame.
			_cardType = value;
			
			if (value == CardType.CARD_ICEBAR) { 
				spriteCardBg.sprite = gameBoardMgr.GetSpriteCard( "card_003" );
			}
			else if (value == CardType.CARD_ICEBAR2) { 
				spriteCardBg.sprite = gameBoardMgr.GetSpriteCard( "card_003" );
			}
			else if (value == CardType.CARD_GLOVE) { 
				spriteCardBg.sprite = gameBoardMgr.GetSpriteCard( "card_005" );
			}
			else if (value == CardType.CARD_FORK) { 
				spriteCardBg.sprite = gameBoardMgr.GetSpriteCard( "card_003" );
			}
			else if (value == CardType.CARD_WOOD) { 
				spriteCardBg.sprite = gameBoardMgr.GetSpriteCard( "card_002" );
			}
			else if (value == CardType.CARD_ICE) { 
				if (IsGoldMode)
					spriteCardBg.sprite = gameBoardMgr.GetSpriteCard( "card_007" );
				else
					spriteCardBg.sprite = gameBoardMgr.GetSpriteCard( "card_000" );
				spriteSpecialIcon.sprite = gameBoardMgr.GetSpriteCard( "card_006" );
			}
			else if (value == CardType.CARD_KEY_BRONZE) { 
				spriteCardBg.sprite = gameBoardMgr.GetSpriteCard( "card_005" );
			}
			else if (value == CardType.CARD_BUNDLE_BRONZE) { 
				spriteCardBg.sprite = gameBoardMgr.GetSpriteCard( "card_004" );
			}
			else if (value == CardType.CARD_KEY_SILVER) { 
				spriteCardBg.sprite = gameBoardMgr.GetSpriteCard( "card_005" );
			}
			else if (value == CardType.CARD_BUNDLE_SILVER) { 
				spriteCardBg.sprite = gameBoardMgr.GetSpriteCard( "card_004" );
			}
			else if (value == CardType.CARD_KEY_GOLD) { 
				spriteCardBg.sprite = gameBoardMgr.GetSpriteCard( "card_005" );
			}
			else if (value == CardType.CARD_BUNDLE_GOLD) { 
				spriteCardBg.sprite = gameBoardMgr.GetSpriteCard( "card_004" );
			}
			else if (value == CardType.CARD_LIGHTNING_BRONZE) { 
				spriteCardBg.sprite = gameBoardMgr.GetSpriteCard( "card_004" );
			}
			else if (value == CardType.CARD_LIGHTNING_SILVER) { 
				spriteCardBg.sprite = gameBoardMgr.GetSpriteCard( "card_004" );
			}
			else if (value == CardType.CARD_LIGHTNING_GOLD) { 
				spriteCardBg.sprite = gameBoardMgr.GetSpriteCard( "card_004" );
			}
			else if (value == CardType.CARD_HAMMER_BRONZE) { 
				spriteCardBg.sprite = gameBoardMgr.GetSpriteCard( "card_003" );
			}
			else if (value == CardType.CARD_HAMMER_SILVER) { 
				spriteCardBg.sprite = gameBoardMgr.GetSpriteCard( "card_003" );
			}
			else if (value == CardType.CARD_HAMMER_GOLD) { 
				spriteCardBg.sprite = gameBoardMgr.GetSpriteCard( "card_003" );
			}
			else if (value == CardType.CARD_TORNADO) { 
				spriteCardBg.sprite = gameBoardMgr.GetSpriteCard( "card_005" );
			}
			else if (value == CardType.CARD_QUESTION) {
				spriteCardBg.sprite = gameBoardMgr.GetSpriteCard( "card_009" );
			}
			else if (value == CardType.CARD_ICE2) { 
				if (IsGoldMode)
					spriteCardBg.sprite = gameBoardMgr.GetSpriteCard( "card_007" );
				else
					spriteCardBg.sprite = gameBoardMgr.GetSpriteCard( "card_000" );
				spriteSpecialIcon.sprite = gameBoardMgr.GetSpriteCard( "card_008" );
			}
			else if (value == CardType.CARD_BLOCK) { 
				spriteCardBg.sprite = gameBoardMgr.GetSpriteCard( "card_001" );
			}
			else if (value == CardType.CARD_DIA) {
				spriteCardBg.sprite = gameBoardMgr.GetSpriteCard( "card_005" );
			}
			else if (value == CardType.CARD_HAMMER) { 
				spriteCardBg.sprite = gameBoardMgr.GetSpriteCard( "card_003" );
			}
			else if (value == CardType.CARD_STONE_HAMMER) { 
				spriteCardBg.sprite = gameBoardMgr.GetSpriteCard( "card_013" );
			}
			else {
				if (IsGoldMode)
					spriteCardBg.sprite = gameBoardMgr.GetSpriteCard( "card_007" );
				else
					spriteCardBg.sprite = gameBoardMgr.GetSpriteCard( "card_000" );
			}

			// The special icon is shown only for ice and ice2, whose sprites were set just above;
			// every other type hides it.
			if (value == CardType.CARD_ICE || value == CardType.CARD_ICE2) {
				spriteSpecialIcon.gameObject.SetActive(true);
			} else {
				spriteSpecialIcon.gameObject.SetActive(false);
			}
		}
	}

	public CardState CardState {
		get{
			return _cardState;
		}
		set {
			_cardState = value;
		}
	}

	public Vector3 CurPosition {
		get {
			return _curPosition;
		}
		set {
			_curPosition = value;
		}
	}

	public bool IsGoldMode {
		get{
			return _isGoldMode;
		}
		set{
			_isGoldMode = value;

			// Question cards are skipped, leaving their flip background and icon visibility alone.
			if (IsQuestionCard)
				return;

			// For any other type this replaces the background chosen by the CardType setter and
			// hides the icon in gold mode. Setting IsGoldMode after CardType therefore loses
			// type-specific backgrounds.
			if (value == true) {
				spriteCardBg.sprite = gameBoardMgr.GetSpriteCard( "card_007" );
				spriteCardIcon.gameObject.SetActive(false);
			}
			else {
				spriteCardBg.sprite = gameBoardMgr.GetSpriteCard( "card_000" );
				spriteCardIcon.gameObject.SetActive(true);
			}
		}
	}

	public GemType GemType {
		get{
			return _gemType;
		}
		set{
			_gemType = value;

			// Every gem other than NONE and PRESENT loads tc_ plus the enum's integer value padded
			// to two digits plus _pe; a value of 3 gives tc_03_pe. These gems sit at a different
			// offset from the present, and SetNativeSize then sizes the Image to the sprite.
			if (value == GemType.NONE) {
				imgGem.gameObject.SetActive(false);
			}
			else {
				imgGem.gameObject.SetActive(true);

				if (value == GemType.PRESENT) {
					imgGem.sprite = gameBoardMgr.GetSpriteCard( "present" );
					imgGem.gameObject.transform.localPosition = new Vector3(-4.1f, 3.6f, 0f);
				}
				else {
					imgGem.sprite = gameBoardMgr.GetSpriteCard( "tc_" + string.Format("{0:D2}", (int)value) + "_pe" );
					imgGem.gameObject.transform.localPosition = new Vector3(3f, -3f, 0f);
				}

				imgGem.SetNativeSize();
			}
		}
	}

	public bool IsHintOn {
		get{
			return isHintOn;
		}
		set{
			isHintOn = value;

			// Swaps the selection frame sprite, then runs the normal TouchCard path. A hint
			// therefore also lifts the card's draw order and, for a face-down question card,
			// starts the front flip.
			spriteSelect.sprite = gameBoardMgr.GetSpriteCard( isHintOn ? "select_001" : "card_select" );
			TouchCard(value);
		}
	}

	public bool IsShowEasy {
		get{
			return _isShowEasy;
		}
		set{
			_isShowEasy = value;

			// Easy mode hides the spriteCardHide overlay; turning it off shows the overlay again.
			if (value) {
				spriteCardHide.gameObject.SetActive(false);
			}
			else {
				spriteCardHide.gameObject.SetActive(true);
			}
		}
	}

	public bool IsSortCard {
		get{
			// True only for normal, question, ice and ice2 cards.
			if (IsNormalCard || IsQuestionCard || IsIceCard || IsIce2Card)
				return true;

			return false;
		}
	}

	public bool IsSeasonCard {
		get{
			if (IsSpringCard || IsSummerCard || IsFallCard || IsWinterCard)
				return true;
			
			return false;
		}
	}

	public int DestroyScore {
		get{
			return destroyScore;
		}
		set{
			destroyScore = value;
		}
	}

	public bool IsSpringCard {
		get{
			// The season checks compare CardNum with SESSION_CARD_IDX plus 0 to 3, regardless of
			// CardType; for a normal card CardNum is the MapData value itself.
			return CardNum == GameDefine.SESSION_CARD_IDX;
		}
	}

	public bool IsSummerCard {
		get{
			return CardNum == GameDefine.SESSION_CARD_IDX + 1;
		}
	}

	public bool IsFallCard {
		get{
			return CardNum == GameDefine.SESSION_CARD_IDX + 2;
		}
	}

	public bool IsWinterCard {
		get{
			return CardNum == GameDefine.SESSION_CARD_IDX + 3;
		}
	}

	public bool IsNormalCard {
		get{
			// Each Is...Card property from here on compares CardType with a single enum value.
			return CardType == CardType.CARD_NORMAL;
		}
	}

	public bool IsIceBarCard {
		get{
			return CardType == CardType.CARD_ICEBAR;
		}
	}

	public bool IsIceBar2Card {
		get{
			return CardType == CardType.CARD_ICEBAR2;
		}
	}

	public bool IsGloveCard {
		get{
			return CardType == CardType.CARD_GLOVE;
		}
	}

	public bool IsForkCard {
		get{
			return CardType == CardType.CARD_FORK;
		}
	}

	public bool IsWoodCard {
		get{
			return CardType == CardType.CARD_WOOD;
		}
	}

	public bool IsIceCard {
		get{
			return CardType == CardType.CARD_ICE;
		}
	}

	public bool IsKeyBronzeCard {
		get{
			return CardType == CardType.CARD_KEY_BRONZE;
		}
	}

	public bool IsBundleBronzeCard {
		get{
			return CardType == CardType.CARD_BUNDLE_BRONZE;
		}
	}

	public bool IsKeySilverCard {
		get{
			return CardType == CardType.CARD_KEY_SILVER;
		}
	}

	public bool IsBundleSilverCard {
		get{
			return CardType == CardType.CARD_BUNDLE_SILVER;
		}
	}

	public bool IsKeyGoldCard {
		get{
			return CardType == CardType.CARD_KEY_GOLD;
		}
	}

	public bool IsBundleGoldCard {
		get{
			return CardType == CardType.CARD_BUNDLE_GOLD;
		}
	}

	public bool IsLightningBronzeCard {
		get{
			return CardType == CardType.CARD_LIGHTNING_BRONZE;
		}
	}

	public bool IsLightningSilverCard {
		get{
			return CardType == CardType.CARD_LIGHTNING_SILVER;
		}
	}

	public bool IsLightningGoldCard {
		get{
			return CardType == CardType.CARD_LIGHTNING_GOLD;
		}
	}

	public bool IsHammerBronzeCard {
		get{
			return CardType == CardType.CARD_HAMMER_BRONZE;
		}
	}

	public bool IsHammerSilverCard {
		get{
			return CardType == CardType.CARD_HAMMER_SILVER;
		}
	}

	public bool IsHammerGoldCard {
		get{
			return CardType == CardType.CARD_HAMMER_GOLD;
		}
	}

	public bool IsTornadoCard {
		get{
			return CardType == CardType.CARD_TORNADO;
		}
	}

	public bool IsQuestionCard {
		get{
			return CardType == CardType.CARD_QUESTION;
		}
	}

	public bool IsIce2Card {
		get{
			return CardType == CardType.CARD_ICE2;
		}
	}

	public bool IsBlockCard {
		get{
			return CardType == CardType.CARD_BLOCK;
		}
	}

	public bool IsDiaCard {
		get{
			return CardType == CardType.CARD_DIA;
		}
	}

	public bool IsHammerCard {
		get{
			return CardType == CardType.CARD_HAMMER;
		}
	}

	public bool IsStoneHammerCard {
		get{
			return CardType == CardType.CARD_STONE_HAMMER;
		}
	}

	public bool GrayOn {
		get {
			return _grayOn;
		}
		set {
			// Each true assignment loads the grayscale material from Resources again. False sets
			// the material to null, so the Image uses its default material.
			if (value) {
				spriteCardIcon.material = Resources.Load("Materials/UI-Grayscale", typeof(Material)) as Material;
			}
			else {
				spriteCardIcon.material = null;
			}
			_grayOn = value;
		}
	}

	public bool RotateOn {
		get {
			return _rotateOn;
		}
		set {
			// Rotate adds to the current rotation, so setting true twice stacks two flips, while
			// false resets the local Euler angles to zero. A result of 0 or 1 from
			// csRandom.getRandom(3) picks a single-axis flip; any other result picks the combined
			// one.
			if (value) {
				int flipType = csRandom.getRandom(3);
				if (flipType == 0) {
					spriteCardIcon.rectTransform.Rotate(new Vector3(0f, 0f, 180f));
				}
				else if (flipType == 1) {
					spriteCardIcon.rectTransform.Rotate(new Vector3(0f, 180f, 0f));
				}
				else {
					spriteCardIcon.rectTransform.Rotate(new Vector3(0f, 180f, 180f));
				}
			}
			else {
				spriteCardIcon.rectTransform.localEulerAngles = Vector3.zero;
			}

			_rotateOn = value;
		}
	}
}
