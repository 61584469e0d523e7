/*
 * Runs the board of a layered tile-matching game. The board is a three-dimensional grid of
 * CardManager cells indexed by floor, row and column. Setup calls MakeCard for each cell, then
 * CheckTotalCard, then InitBoardMapData and InitGemData. These deal faces, shuffle, and place
 * gray, rotate and gem marks. A touch goes from TouchBegan to CheckTouchCard, which either removes
 * a pair through DestroySelectCard and DestroyCard or records the first pick in PrevSelectCardIdx.
 * DestroyCard keeps the shared counters, score, wait timer and pending bonus up to date and starts
 * neighbour and end-of-board chains. FindHintCard rescans afterwards to rebuild hints and decide
 * between a bonus, a reshuffle, a last-chance popup or ShowGameOver.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Pending reward rolled when a gem card is removed. NONE means no reward is waiting, and
/// EventGemBonus acts only on MISSILE, SORT, HAMMER and HINT.
/// </summary>
public enum GemBonusType
{
    NONE = -1,
    COIN = 0,
    SCORE = 1,
    LIFE_TIME = 2,
    MISSILE = 3,
    SORT = 4,
    HAMMER = 5,
    HINT = 6
}

/// <summary>
/// Constants such as MAP_FLOOR, MAP_WIDTH and MAX_MAP_TOTAL_ARRAY_CNT are used unqualified here and
/// reach this class through GameDefine.
/// </summary>
public class GameBoardManager : GameDefine
{
    public GameController gameController;
    /// <summary>
    /// Indexed as [floor, row, column]. Many loops below dereference a cell without a null check,
    /// so every in-range cell needs a CardManager from MakeCard before the Init methods run.
    /// </summary>
    private CardManager[,,] cardMgrs = new CardManager[MAP_FLOOR, MAP_HEIGHT, MAP_WIDTH];
    public EffectHammerLine hammerLine;
	public GameObject objCardContainer;
	public GameHintManager gameHintMgr;
	public List<Image> stars;
	public List<GameObject> starObjs;

	/// <summary>
	/// Idx of the first card picked while waiting for its partner; ClearSelectInfo sets it to -1
	/// for no selection.
	/// </summary>
	private int _prevSelectCardIdx;
    private int _curSelectCardIdx;

    /// <summary>
    /// Face numbers to deal. The first MAX_CARD_NORMAL slots hold 100 + i and the next
    /// MAX_CARD_SPECIAL slots hold 200 + i; InitCard may overwrite the front of the special part
    /// with alphabet faces.
    /// </summary>
    private int[] cardNormal = new int[MAX_CARD_NORMAL + MAX_CARD_SPECIAL];
	/// <summary>
	/// Alphabet faces 270 + i, shuffled in InitCard and copied over the first special slots.
	/// </summary>
	private int[] cardAlphabet = new int[MAX_CARD_ALPHABET];
	/// <summary>
	/// Written by DestroyCard and DestroySelectCard when a reward is earned, and consumed at the
	/// end of FindHintCard, which starts EventGemBonus and resets it to NONE.
	/// </summary>
	private GemBonusType bonusGemType = GemBonusType.NONE;
	private HintData hintData = null;
    private Sprite[] cards = null;

    /// <summary>
    /// Cards marked CARD_DESTROY by missile, hammer or key effects that have not finished yet;
    /// FinishEffectMissile counts it down, and while it is above zero isTimeSkip is true and
    /// timer-mode end checks wait.
    /// </summary>
    private int missileCnt = 0;
	/// <summary>
	/// Card whose removal rolled the MISSILE bonus; EventGemBonus passes it to DestroyIceBar as the
	/// missile origin.
	/// </summary>
	private CardManager bonusCardMgr = null;

	/// <summary>
	/// Free normal or question cards counted by the last FindHintCard; PressItemBomb and
	/// ShowComboBonus refuse to arm the hammer when it is zero.
	/// </summary>
	private int touchEnableCount = 0;
    /// <summary>
    /// Marks stars whose animation has already played, so each plays once until InitScore.
    /// </summary>
    private bool[] starOn = new bool[3];
    /// <summary>
    /// Live cards left on the board. DestroyCard decrements it, reaching 0 starts CheckClearGame,
    /// and CheckClearGame sets -1 so the clear runs only once.
    /// </summary>
    private int totalCardCnt = 0;
	/// <summary>
	/// Live sort cards that are not diamond cards; InitCard uses its parity to decide on a single
	/// gold card, and reaching 0 clears the rest of the board.
	/// </summary>
	private int normalCardCnt = 0;
	private int allCardCnt = 0;

    /// <summary>
    /// Live diamond cards, shown as the remaining count on diamond missions; reaching 0 clears the
    /// rest of the board.
    /// </summary>
    [HideInInspector] public int diaCardCnt = 0;
    public PoisionManager poisionMgr;
    public List<Image> imgQuests;
    public Text labelRemainCardCnt;
    public Text labelHintCardCnt;
    public Text labelScore;
    public ComboManager comboMgr;
    public CardBoxManager boxMgr;
    public GameItemManager gameItem1;
    public GameItemManager gameItem2;
    public GameItemManager gameItem3;
    public GameItemManager gameItem4;
    /// <summary>
    /// Seconds to wait before end-of-board popups. DestroyCard sets 10 when marking a card
    /// CARD_DESTROY and 1 when finishing one, and Update counts it down.
    /// </summary>
    private float destroyWaitTime;
    /// <summary>
    /// Indexes of live sort cards, rebuilt by InitSortCardIdx before each CardSorting pass.
    /// </summary>
    private List<int> sortCardIdxs = new List<int> { };
    /// <summary>
    /// True while the armed hammer was paid from inventory, so cancelling it in PressItemBomb gives
    /// the item back; free hammers clear it.
    /// </summary>
    private bool isHammerUseDia = false;
    /// <summary>
    /// Set once the last cards start going; it blocks the end-of-turn checks in FindHintCard and
    /// keeps isTimeSkip true. CheckTotalCard resets it.
    /// </summary>
    private bool isDestroyAllCard = false;
    /// <summary>
    /// Set after a timer-mode scan found no hints and reshuffled; if the scan after the reshuffle
    /// also finds none, the last-chance popup opens instead of another shuffle.
    /// </summary>
    private bool isFindHintCard = false;

    /// <summary>
    /// Changing the selection first releases the touch highlight of the previously picked card, so
    /// callers only need to highlight the new one.
    /// </summary>
    public int PrevSelectCardIdx
    {
        set
        {
            if(_prevSelectCardIdx != value)
            {
                CardManager prevCardMgr = GetIdxCardManager(_prevSelectCardIdx);
				if(prevCardMgr != null)
				{
					prevCardMgr.TouchCard(false);
				}
			}

            _prevSelectCardIdx = value;
        }

        get { return _prevSelectCardIdx; }
    }

    /// <summary>
    /// Empties the grid before MakeCard fills it, shows the quest icon for coin or diamond
    /// missions, parks the board off screen at y = -1024 and loads item counts into the four item
    /// buttons.
    /// </summary>
    void Awake()
    {
		for (int z = 0; z < MAP_FLOOR; ++z)
		{
			for (int y = 0; y < MAP_HEIGHT; ++y)
			{
				for (int x = 0; x < MAP_WIDTH; ++x)
				{
					cardMgrs[z, y, x] = null;
				}
			}
		}
               
		allCardCnt = 0;

        if (GameDataManager.Instance.GameMapInfo.MissionType == MissionType.Coin)
        {
            imgQuests[0].gameObject.SetActive(true);
            imgQuests[1].gameObject.SetActive(false);
        }
        else if (GameDataManager.Instance.GameMapInfo.MissionType == MissionType.Dia)
        {
            imgQuests[0].gameObject.SetActive(false);
            imgQuests[1].gameObject.SetActive(true);
        }
        gameObject.transform.localPosition = new Vector3(0, -1024, 0);

        RefreshShopData();
    }

    /// <summary>
    /// Drives the destroyWaitTime countdown that CheckClearGame and ShowLastChanceBonus poll each
    /// frame.
    /// </summary>
    void Update()
	{
        if(destroyWaitTime > 0f)
        {
            destroyWaitTime -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Places a card object under the container at the screen position of cell (x, y, f) and binds
    /// its CardManager to this board and grid cell. The object name is the floor followed by a
    /// three-digit row-major cell number, y * MAP_WIDTH + x.
    /// </summary>
    public void MakeCard(GameObject card, int x, int y, int f, int mapdata)
    {
		Vector3 position = GameUtils.getCardPosition(x, y, f);
		card.transform.SetParent(objCardContainer.transform);
		card.name = string.Format("Card_{0}_{1:D3}", f, y * MAP_WIDTH + x);
		card.transform.localPosition = position;
		card.transform.localScale = Vector3.one;
		card.tag = TAG_CARD;

		CardManager cardManager = card.GetComponent<CardManager>();
		cardManager.gameBoardMgr = this;
		// Idx packs floor, row and column into one number: f * MAX_MAP_FLOOR_ARRAY_CNT + y *
		// MAP_WIDTH + x. GetIdxCardManager and GameUtils.GetIdxTo* turn it back into cells, so
		// both sides must use the same layout.
		cardManager.Idx = f * MAX_MAP_FLOOR_ARRAY_CNT + y * MAP_WIDTH + x;
		cardManager.MapData = mapdata;
		cardManager.CurPosition = position;
		cardMgrs[f, y, x] = cardManager;
	}

    /// <summary>
    /// Resets gold and gem marks and sets new map data on an existing cell; the cell must already
    /// hold a CardManager.
    /// </summary>
    public void ChangeCard(int x, int y, int f, int mapdata)
    {
        CardManager cardManager = cardMgrs[f, y, x];
		cardManager.IsGoldMode = false;
		cardManager.GemType = GemType.NONE;
		cardManager.MapData = mapdata;
	}

    /// <summary>
    /// Starts the board 800 units above its rest position and slides it down to the origin in 0.7
    /// s.
    /// </summary>
    public void MoveDown()
    {
        Vector3[] vec = { new Vector3(0, 800, 0), Vector3.zero };
		gameObject.transform.localPosition = new Vector3(0, 800, 0);
		iTween.MoveTo(gameObject, iTween.Hash("path", vec, "time", 0.7f, "easetype", iTween.EaseType.easeOutQuart, "islocal", true, "movetopath", false));
	}

    /// <summary>
    /// Same slide as MoveDown but starting 800 units below.
    /// </summary>
    public void MoveUp1()
    {
        Vector3[] vec = { new Vector3(0, -800, 0), Vector3.zero };
		gameObject.transform.localPosition = new Vector3(0, -800, 0);
		iTween.MoveTo(gameObject, iTween.Hash("path", vec, "time", 0.7f, "easetype", iTween.EaseType.easeOutQuart, "islocal", true, "movetopath", false));
	}

    /// <summary>
    /// Slides the board from the origin up to 1024 in 0.5 s, easing in, to move it off screen.
    /// </summary>
    public void MoveUp2()
    {
        Vector3[] vec = { Vector3.zero, new Vector3(0, 1024, 0) };
		gameObject.transform.localPosition = Vector3.zero;
		iTween.MoveTo(gameObject, iTween.Hash("path", vec, "time", 0.5f, "easetype", iTween.EaseType.easeInQuart, "islocal", true, "movetopath", false));
	}

    /// <summary>
    /// Recounts live cards and clears the hammer line and clear/reshuffle flags. Diamond is tested
    /// before sort, so a card that is both counts only as a diamond, and normalCardCnt ends up
    /// holding non-diamond sort cards. InitCard relies on this count, so CheckTotalCard must run
    /// before it.
    /// </summary>
    public void CheckTotalCard()
	{
        diaCardCnt = 0;
        totalCardCnt = 0;
		normalCardCnt = 0;
		hammerLine.IsShow = false;
        isDestroyAllCard = false;
        isFindHintCard = false;
        for (int index = 0; index < MAX_MAP_TOTAL_ARRAY_CNT; ++index)
		{
			CardManager cardMgr =GetIdxCardManager(index);
			if(IsLiveCard(cardMgr))
			{
				++allCardCnt;
				++totalCardCnt;
				if (cardMgr.IsDiaCard) { ++diaCardCnt; }
				else if (cardMgr.IsSortCard) { ++normalCardCnt; }
			}
		}
    }

	/// <summary>
	/// Deals and shuffles faces only, without the easy-match pass, gray or rotate marks, or hint
	/// setup.
	/// </summary>
	public void InitPreviewData()
	{
		InitCard();
        CardSorting();
    }

    /// <summary>
    /// Order matters. Faces are dealt in index order, CardSorting scatters them, and
    /// EasyCardSorting then moves some twins onto free cells. Gray and rotate marks are drawn from
    /// the dealt cards, and ClearSelectInfo(true) ends with FindHintCard to build the first hints.
    /// </summary>
    public void InitBoardMapData()
	{
		InitCard();
		CardSorting();
		EasyCardSorting();
		InitCardGray();
		InitCardRotate();
		ClearHintItem();
		ClearSelectInfo(true);
    }

	/// <summary>
	/// Places gem marks, then rebuilds GameDataManager's gem list from scratch with one entry per
	/// gem card at its screen position.
	/// </summary>
	public void InitGemData()
	{
		InitCardGem();

		GameDataManager.Instance.ClearGem();
		for (int index = 0; index < MAX_MAP_TOTAL_ARRAY_CNT; ++index)
		{
			CardManager cardMgr = GetIdxCardManager(index);
			if(cardMgr.GemType != GemType.NONE)
			{
				GameDataManager.Instance.AddGem(cardMgr.GemType, cardMgr.CurPosition);
			}
		}
	}

    /// <summary>
    /// Deals faces to live sort cards in index order. Session cards come first, then special faces,
    /// then normal faces in shuffled order. The equalCnt counter tracks how many copies of the
    /// current face have been dealt, and it is back at 0 whenever one group switches to the next.
    /// </summary>
    private void InitCard()
	{
		int dealtCnt = 0;
		int equalCnt = 0;
		int equalCardCnt = 0;
		int pairFaceIdx = 0;
		int cardCnt = 0;
		int normalCnt = 0;
		int specialCardCnt = 0;
		int sessionCardCnt = 0;
		int alphabetCnt = 0;
		bool isSessionCard = true;
		bool isSpecialCard = true;

		GameMapInfo gameMapInfo = GameDataManager.Instance.GameMapInfo;
		// Fills the normal part with 100 + i and the special part with 200 + i, before shuffling.
		for (int index = 0; index < MAX_CARD_NORMAL; ++index)
		{
			cardNormal[index] = 100 + index;
		}

		for (int index = 0; index < MAX_CARD_SPECIAL; ++index)
		{
			cardNormal[MAX_CARD_NORMAL + index] = 200 + index;
		}

		// Swaps each normal face with one at a random normal position, so the order in which
		// normal faces are used changes per board.
		for (int index = 0; index < MAX_CARD_NORMAL; ++index)
		{
			int rand = csRandom.getRandom(MAX_CARD_NORMAL);
			int temp = cardNormal[index];
			cardNormal[index] = cardNormal[rand];
			cardNormal[rand] = temp;
		}

		for (int index = 0; index < MAX_CARD_ALPHABET; ++index)
		{
			cardAlphabet[index] = 270 + index;
		}

		for (int index = 0; index < MAX_CARD_ALPHABET; ++index)
		{
			int rand = csRandom.getRandom(MAX_CARD_ALPHABET);
			int temp = cardAlphabet[index];
			cardAlphabet[index] = cardAlphabet[rand];
			cardAlphabet[rand] = temp;
		}

		// Per-map amounts: session groups, special faces and alphabet faces. A count of zero or
		// less turns that group off.
		sessionCardCnt = gameMapInfo.SessionCount;
		specialCardCnt = gameMapInfo.SpecialCount;
		alphabetCnt = gameMapInfo.AlphabetCnt;

		if (sessionCardCnt <= 0) { isSessionCard = false; }
		if (specialCardCnt <= 0) { isSpecialCard = false; }
		// Clamps special faces to the slots available and alphabet faces to the special count.
		// Example: SpecialCount 5 with AlphabetCnt 8 gives 5 alphabet faces, which replace all
		// five used special slots.
		if (specialCardCnt >= MAX_CARD_SPECIAL) { specialCardCnt = MAX_CARD_SPECIAL; }
		if (alphabetCnt >= specialCardCnt) { alphabetCnt = specialCardCnt; }

		// Range of faces used for the random extra pairs once every normal face has had its
		// copies.
		cardCnt = MAX_CARD_NORMAL + specialCardCnt;

		// Shuffles only the special slots in use, then overwrites the first alphabetCnt of them
		// with alphabet faces.
		if (specialCardCnt > 0)
		{
			for (int index = 0; index < specialCardCnt; ++index)
			{
				int rand = csRandom.getRandom(specialCardCnt);
				int temp = cardNormal[MAX_CARD_NORMAL + index];
				cardNormal[MAX_CARD_NORMAL + index] = cardNormal[MAX_CARD_NORMAL + rand];
				cardNormal[MAX_CARD_NORMAL + rand] = temp;
			}

			for (int index = 0; index < alphabetCnt; ++index)
			{
				cardNormal[MAX_CARD_NORMAL + index] = cardAlphabet[index];
			}
		}

		// Copies dealt per face. Example: EqualCount 2 gives 4 copies, and easy mode adds two more
		// for 6.
		equalCardCnt = gameMapInfo.EqualCount * 2;
		if (GameDataManager.Instance.IsEasyMode)
		{
			equalCardCnt += 2;
		}
		dealtCnt = 0;

		for (int index = 0; index < MAX_MAP_TOTAL_ARRAY_CNT; ++index)
		{
			CardManager cardMgr = GetIdxCardManager(index);
			cardMgr.GrayOn = false;
			cardMgr.RotateOn = false;

			if (IsSortingCard(cardMgr))
			{
				// With an odd number of sort cards, the last one dealt gets face cardNormal[0] and
				// gold mode, since gold cards are removed alone.
				if (dealtCnt == (normalCardCnt - 1) && normalCardCnt % 2 == 1)
				{
					cardMgr.CardNum = cardNormal[0];
					cardMgr.IsGoldMode = true;
				}
				else
				{
					// Session cards take SESSION_CARD_IDX + 0 to + 3 in turn, and each run of four
					// uses up one session group.
					if (isSessionCard)
					{
                        cardMgr.CardNum = SESSION_CARD_IDX + equalCnt;
						++equalCnt;
						if (equalCnt >= 4)
						{
							equalCnt = 0;
							--sessionCardCnt;
							if (sessionCardCnt <= 0)
							{
								isSessionCard = false;
							}
						}
					}
					else if (isSpecialCard)
					{
						// Special faces are used from the highest slot in use downward. Example:
						// specialCardCnt 3 deals slot +2, then +1, then +0, with equalCardCnt
						// copies each.
						cardMgr.CardNum = cardNormal[MAX_CARD_NORMAL + specialCardCnt - 1];
						++equalCnt;
						if (equalCnt >= equalCardCnt)
						{
							equalCnt = 0;
							--specialCardCnt;
							if (specialCardCnt <= 0)
							{
								isSpecialCard = false;
							}
						}
					}
					else
					{
						// Once all MAX_CARD_NORMAL faces have their copies, the remaining cards
						// are dealt in pairs. Each pair takes a face picked at random from the
						// first cardCnt entries.
						if (normalCnt >= MAX_CARD_NORMAL)
						{
							if (equalCnt == 0)
							{
								pairFaceIdx = csRandom.getRandom(cardCnt);
							}

							cardMgr.CardNum = cardNormal[pairFaceIdx];
							++equalCnt;
							if (equalCnt >= 2)
							{
								equalCnt = 0;
							}
						}
						else
						{
							// Deals equalCardCnt copies of each normal face in shuffled order,
							// then moves to the next face.
							cardMgr.CardNum = cardNormal[normalCnt];
							++equalCnt;
							if (equalCnt >= equalCardCnt)
							{
								equalCnt = 0;
								++normalCnt;
							}
						}
					}
				}
				++dealtCnt;
			}
		}

        // The remaining-card label shows all live cards on coin missions and diamond cards on
        // diamond missions.
        if (GameDataManager.Instance.GameMapInfo.MissionType == MissionType.Coin)
        {
            labelRemainCardCnt.text = string.Format("x {0}", totalCardCnt);
        }
        else if (GameDataManager.Instance.GameMapInfo.MissionType == MissionType.Dia)
        {
            labelRemainCardCnt.text = string.Format("x {0}", diaCardCnt);
        }            

        // The skull display follows the map's boss flag, 1 meaning on.
        poisionMgr.IsSkullOn = gameMapInfo.BossMode == 1;
	}

	private void InitBattleMode()
	{
		if (GameDataManager.Instance.GamePlayMode == GamePlayMode.BattleMode)
		{
			
		}
	}

	/// <summary>
	/// In story mode, maps below 10 get a present gem only when MapIdx equals PlayStage; later maps
	/// get one with a 20% chance. In cave mode, maps below 20 follow the same equality rule. Later
	/// cave maps need both the equality and a 35% roll.
	/// </summary>
	private void InitCardGem()
	{
		if (GameDataManager.Instance.GamePlayMode == GamePlayMode.StroyMode)
		{
			if (GameDataManager.Instance.MapIdx < 10)
			{
				if (GameDataManager.Instance.MapIdx == GameDataManager.Instance.PlayStage)
				{
					MakeCardGem(GemType.PRESENT);
				}
			}
			else
			{
				if (csRandom.getRandom(100) < 20)
				{
					MakeCardGem(GemType.PRESENT);
				}
			}
		}
		else if (GameDataManager.Instance.GamePlayMode == GamePlayMode.StroyCaveMode)
		{
			if (GameDataManager.Instance.MapIdx < 20)
			{
				if (GameDataManager.Instance.MapIdx == GameDataManager.Instance.PlayStage)
				{
                    MakeCardGem(GemType.PRESENT);
				}
			}
			else
			{
				if (GameDataManager.Instance.MapIdx == GameDataManager.Instance.PlayStage)
				{
					if (csRandom.getRandom(100) < 35)
					{
                        MakeCardGem(GemType.PRESENT);
                    }
				}
			}
		}

		// Adds one gem of type 1 + i for each of the six treasure slots that has a level above
		// zero.
		for (int gemType = 0; gemType < 6; ++gemType)
		{
			if (GameDataManager.Instance.getTreasureLevel(gemType) > 0)
			{
				MakeCardGem((GemType)(1 + gemType));
			}
		}
	}

    /// <summary>
    /// In cave, local gray test and Halloween modes, grays up to GrayCount randomly chosen live
    /// sort cards without a gem. Example: GrayCount 5 with 3 eligible cards grays 3.
    /// </summary>
    void InitCardGray()
    {
        int cnt = GameDataManager.Instance.GameMapInfo.GrayCount;
        if (GameDataManager.Instance.GamePlayMode == GamePlayMode.StroyCaveMode || GameDataManager.Instance.GamePlayMode == GamePlayMode.TestLocalGrayMode || GameDataManager.Instance.GamePlayMode == GamePlayMode.HalloweenMode)
        {
            if (cnt > 0)
            {
				List<int> tileAble = new List<int>();
				for (int index = 0; index < MAX_MAP_TOTAL_ARRAY_CNT; ++index)
                {
					CardManager cardMgr = GetIdxCardManager(index);
					if (IsSortingCard(cardMgr) && cardMgr.GemType == GemType.NONE)
                    {
						tileAble.Add(index);
                    }
                }

				// Shuffles the candidate list and takes its front, which samples cells without
				// picking the same cell twice.
				for (int index = 0; index < tileAble.Count; ++index)
				{
					int rand = csRandom.getRandom(tileAble.Count);
					int temp = tileAble[index];
					tileAble[index] = tileAble[rand];
					tileAble[rand] = temp;
				}

				int grayCnt = Math.Min(cnt, tileAble.Count);
				for (int index = 0; index < grayCnt; ++index)
				{
					CardManager cardMgr = GetIdxCardManager(tileAble[index]);
					cardMgr.GrayOn = true;
				}
			}
        }
    }

    /// <summary>
    /// Same sampling as InitCardGray but sets RotateOn. The two draws are independent, so a card
    /// can be both gray and rotated.
    /// </summary>
    void InitCardRotate()
    {
        int cnt = GameDataManager.Instance.GameMapInfo.RotateCount;
        if (GameDataManager.Instance.GamePlayMode == GamePlayMode.StroyCaveMode || GameDataManager.Instance.GamePlayMode == GamePlayMode.TestLocalGrayMode || GameDataManager.Instance.GamePlayMode == GamePlayMode.HalloweenMode)
        {
            if (cnt > 0)
            {
				List<int> tileAble = new List<int>();
				for (int index = 0; index < MAX_MAP_TOTAL_ARRAY_CNT; ++index)
				{
					CardManager cardMgr = GetIdxCardManager(index);
					if (IsSortingCard(cardMgr) && cardMgr.GemType == GemType.NONE)
					{
						tileAble.Add(index);
					}
				}

				for (int index = 0; index < tileAble.Count; ++index)
				{
					int rand = csRandom.getRandom(tileAble.Count);
					int temp = tileAble[index];
					tileAble[index] = tileAble[rand];
					tileAble[rand] = temp;
				}

				int rotateCnt = Math.Min(cnt, tileAble.Count);
				for (int index = 0; index < rotateCnt; ++index)
				{
					CardManager cardMgr = GetIdxCardManager(tileAble[index]);
					cardMgr.RotateOn = true;
				}
			}
        }
    }

    /// <summary>
    /// Puts the gem on one random live sort card that has no gem yet, so gems never stack. When no
    /// such card is left, the gem is not placed.
    /// </summary>
    void MakeCardGem(GemType type)
	{
		List<int> tileAble = new List<int>();

		for (int index = 0; index < MAX_MAP_TOTAL_ARRAY_CNT; ++index)
		{
			CardManager cardMgr = GetIdxCardManager(index);
			if (IsSortingCard(cardMgr) && cardMgr.GemType == GemType.NONE)
			{
				tileAble.Add(index);
			}
		}

		if(tileAble.Count > 0)
		{
			int index = csRandom.getRandom(tileAble.Count);
			CardManager cardMgr = GetIdxCardManager(tileAble[index]);
			cardMgr.GemType = type;
		}
	}

    /// <summary>
    /// Replaces any current highlight with the pair from the hint manager and returns true only if
    /// both indexes name cells. An index out of range, such as -1, makes GetIdxCardManager return
    /// null, so nothing is highlighted.
    /// </summary>
    public bool UseHintItem()
    {
        ClearHintItem();
        hintData = gameHintMgr.UseHintItem();
        if(hintData != null)
        {
            CardManager cardMgr1 = GetIdxCardManager(hintData.HintIdx1);
            CardManager cardMgr2 = GetIdxCardManager(hintData.HintIdx2);
            if (cardMgr1 != null && cardMgr2 != null)
            {
				cardMgr1.IsHintOn = true;
				cardMgr2.IsHintOn = true;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Releases every item button except the one whose slot number equals idx; slots 2 to 5 are
    /// items 1 to 4, and callers pass -1 to release all.
    /// </summary>
    void initAllItem(int idx)
    {
        if(idx != 2) { gameItem1.ItemPressed = false; }
        if (idx != 3) { gameItem2.ItemPressed = false; }
        if (idx != 4) { gameItem3.ItemPressed = false; }
        if (idx != 5) { gameItem4.ItemPressed = false; }
    }

    /// <summary>
    /// Hammer only arms the hammer line; the removal happens on the next card touch in TouchBegan.
    /// Finger rescans for hints only when some card actually turned gold.
    /// </summary>
    public void UseGameItem(ItemType itemType)
    {     
        if (itemType == ItemType.Hammer)
        {
            hammerLine.IsShow = true;
            gameItem1.ItemPressed = true;
        }
        else if (itemType == ItemType.Tornado)
        {
            useItemSort();
        }
        else if (itemType == ItemType.Finger)
        {
            if (useItemGold())
            {
                ClearSelectInfo(true);
            }
        }
        else if (itemType == ItemType.Hint)
        {
            useItemWing();
        }
    }

    /// <summary>
    /// Copies inventory counts from GameDataManager into the four item buttons.
    /// </summary>
    void RefreshShopData()
    {
        gameItem1.ItemCount = GameDataManager.Instance.GetItemCnt(ItemType.Hammer);
        gameItem2.ItemCount = GameDataManager.Instance.GetItemCnt(ItemType.Tornado);
        gameItem3.ItemCount = GameDataManager.Instance.GetItemCnt(ItemType.Finger);
        gameItem4.ItemCount = GameDataManager.Instance.GetItemCnt(ItemType.Hint);
    }

    /// <summary>
    /// Toggles the hammer. When it is armed, pressing cancels it, refunds the item if it was paid
    /// from inventory, resets the combo and rescans hints. When it is not armed, it needs at least
    /// one free normal card from the last scan; otherwise the press does nothing, without even
    /// opening the shop.
    /// </summary>
    public void PressItemBomb()
    {
        if(gameItem1.ItemPressed)
        {
            if (isHammerUseDia)
            {
                isHammerUseDia = false;
                GameDataManager.Instance.AddItem(ItemType.Hammer, 1);
                GameDataManager.Instance.SaveGameData();
            }
            ClearCombo(true);
            FindHintCard();
        }
        else
        {
            if (touchEnableCount <= 0) { return; }
			ClearSelectInfo(false);
			// UseItem consumes one hammer and returns true, or returns false when none is owned,
			// which opens the shop.
			if (GameDataManager.Instance.UseItem(ItemType.Hammer, 1))
            {
                isHammerUseDia = true;
				UseGameItem(ItemType.Hammer);
                GameDataManager.Instance.SaveGameData();
            }
            else
			{
				PopupManager.Instance.ShowItemShop(ItemType.Hammer, gameObject);
            }
        }
        RefreshShopData();
    }

    /// <summary>
    /// Consumes a tornado and reshuffles, or opens the shop when none is owned.
    /// </summary>
    public void PressItemSort()
    {    
        ClearSelectInfo(false);
		if (GameDataManager.Instance.UseItem(ItemType.Tornado, 1))      
        {       
            UseGameItem(ItemType.Tornado);
			GameDataManager.Instance.SaveGameData();
        }
        else
		{
            PopupManager.Instance.ShowItemShop(ItemType.Tornado, gameObject);
        }
        RefreshShopData();
    }

    /// <summary>
    /// Consumes a finger and turns faces gold; useItemGold gives the item back when no face
    /// qualifies.
    /// </summary>
    public void PressItemGold()
    {
		ClearSelectInfo(false);
		if (GameDataManager.Instance.UseItem(ItemType.Finger, 1))
        {            
            UseGameItem(ItemType.Finger);
			GameDataManager.Instance.SaveGameData();
        }
        else
		{
            PopupManager.Instance.ShowItemShop(ItemType.Finger, gameObject);
        }
        RefreshShopData();
    }

    /// <summary>
    /// Consumes a hint and highlights a pair, or opens the shop.
    /// </summary>
    public void PressItemWing()
    {
		ClearSelectInfo(false);
        if (GameDataManager.Instance.UseItem(ItemType.Hint, 1))
        {            
            useItemWing();
			GameDataManager.Instance.SaveGameData();
        }
        else
        {
			PopupManager.Instance.ShowItemShop(ItemType.Hint, gameObject);
        }
        RefreshShopData();
    }

    /// <summary>
    /// Spends the armed hammer on cardMgr. The refund flag is cleared before the removal, so a
    /// later cancel gives nothing back.
    /// </summary>
    void useItemBomb(CardManager cardMgr)
    {
        initAllItem(-1);
        hammerLine.IsShow = false;
        gameItem1.ItemPressed = false;
        isHammerUseDia = false;
        DestroyHammer(cardMgr);
    }

    /// <summary>
    /// Releases item buttons and starts the animated reshuffle.
    /// </summary>
    void useItemSort()
    {
        initAllItem(-1);
		ReplaceCardSorting();
    }

    /// <summary>
    /// Collects the distinct faces of free normal or question cards that are not gold or season
    /// cards and have nothing above them. Side contact is not checked here.
    /// </summary>
    bool useItemGold()
    {
        initAllItem(-1);
		List<int> tileAble = new List<int>();

        for (int index = 0; index < MAX_MAP_TOTAL_ARRAY_CNT; ++index)
        {
            CardManager cardMgr = GetIdxCardManager(index);
			if (IsTouchCard(cardMgr))
			{
				if(cardMgr.IsNormalCard || cardMgr.IsQuestionCard)
				{
					if (!cardMgr.IsGoldMode && !cardMgr.IsSeasonCard)
					{
						if (IsTopEmptyCard(cardMgr))
						{
							bool find = false;

							// find dup
							for (int j = 0; j < tileAble.Count; j++)
							{
								if (tileAble[j] == cardMgr.CardNum)
								{
									find = true;
									break;
								}
							}

							if (!find)
							{
								tileAble.Add(cardMgr.CardNum);
							}
						}
					}
				}
			}
        }

		// Shuffles the faces, then turns every cell with each face gold in turn, unfreezing
		// question and ice cards. It stops after the face that brings the total to 8 or more.
		// Example: faces with 4 and 6 cells give 4, then 10, then stop.
		int cnt = tileAble.Count;
		if(cnt > 0)
		{
			int i;
			for (i = 0; i < cnt; i++)
			{
				int rand = csRandom.getRandom(tileAble.Count);
				int temp = tileAble[i];
				tileAble[i] = tileAble[rand];
				tileAble[rand] = temp;
			}

			int goldCnt = 0;
			for (i = 0; i < cnt; i++)
			{
                for (int index = 0; index < MAX_MAP_TOTAL_ARRAY_CNT; ++index)
				{
					CardManager cardMgr = GetIdxCardManager(index);
					if (cardMgr.CardNum == tileAble[i])
					{
						if (cardMgr.IsQuestionCard || cardMgr.IsIceCard || cardMgr.IsIce2Card)
						{
							cardMgr.CardType = CardType.CARD_NORMAL;
						}
						cardMgr.IsGoldMode = true;
						goldCnt++;
					}
				}
				if (goldCnt >= 8) { break; }
			}

			gameItem3.ItemCount = GameDataManager.Instance.GetItemCnt(ItemType.Finger);
			return true;
		}

		// No face qualified, so the finger consumed in PressItemGold is returned and false tells
		// UseGameItem to skip the rescan.
		GameDataManager.Instance.AddItem(ItemType.Finger, 1);
		gameItem3.ItemCount = GameDataManager.Instance.GetItemCnt(ItemType.Finger);
		return false;
	}

    void useItemWing()
    {
        initAllItem(-1);
		UseHintItem();
    }

    /// <summary>
    /// Locks touch for the whole shuffle animation; CardSortAnimation unlocks it after its last
    /// step.
    /// </summary>
    public void ReplaceCardSorting()
    {
        PopupManager.Instance.IsTouchLock = true;
        ClearSelectInfo(false);
        StartCoroutine(CardSortAnimation());        
    }
    
    /// <summary>
    /// Empties all three stars and their played flags, resets the score and the hint manager.
    /// </summary>
    public void InitScore()
    {
        for (int i = 0; i < 3; i++)
        {
            stars[i].fillAmount = 0;
            starOn[i] = false;
        }
        GameDataManager.Instance.GameScore = 0;
        labelScore.text = string.Format("{0}", GameDataManager.Instance.GameScore);
        gameHintMgr.InitData();
    }

    public void MinusScore(int score)
	{
		GameDataManager.Instance.GameScore -= score;
		RefreshScore();
	}

	/// <summary>
	/// Halloween mode always scores 10. Otherwise the score is multiplied by the current combo, at
	/// least 1. Example: 10 at combo 3 adds 30. The amount added is returned so DestroyCard can
	/// store it and RestoreCard can take exactly that back.
	/// </summary>
	public int AddScore(int score)
    {
        if(GameDataManager.Instance.GamePlayMode == GamePlayMode.HalloweenMode)
        {
            score = 10;
		}

        int multiplier = Math.Max(1, comboMgr.ComboCount);

		GameDataManager.Instance.GameScore += score * multiplier;

		RefreshScore();
		return score * multiplier;
	}

	/// <summary>
	/// Fills the stars by score band against the three thresholds from GetStarScore. Example:
	/// thresholds 100, 250 and 500 with score 175 give star 1 full and star 2 at (175 - 100) / 150
	/// = 0.5.
	/// </summary>
	private void RefreshScore()
	{
		float bandScore;
		float bandSize;
		labelScore.text = string.Format("{0}", GameDataManager.Instance.GameScore);
		if (GameDataManager.Instance.GameScore < GameDataManager.Instance.GetStarScore(0))
		{
			bandScore = GameDataManager.Instance.GameScore;
			bandSize = GameDataManager.Instance.GetStarScore(0);
			stars[0].fillAmount = bandScore / bandSize;
			stars[1].fillAmount = 0;
			stars[2].fillAmount = 0;
		}
		else if (GameDataManager.Instance.GameScore < GameDataManager.Instance.GetStarScore(1))
		{
			bandScore = GameDataManager.Instance.GameScore - GameDataManager.Instance.GetStarScore(0);
			bandSize = GameDataManager.Instance.GetStarScore(1) - GameDataManager.Instance.GetStarScore(0);
			stars[0].fillAmount = 1;
			stars[1].fillAmount = bandScore / bandSize;
			stars[2].fillAmount = 0;
		}
		else
		{
			bandScore = GameDataManager.Instance.GameScore - GameDataManager.Instance.GetStarScore(1);
			bandSize = GameDataManager.Instance.GetStarScore(2) - GameDataManager.Instance.GetStarScore(1);
			stars[0].fillAmount = 1;
			stars[1].fillAmount = 1;
			stars[2].fillAmount = bandScore / bandSize;
		}

		// Each star lights and animates the first time its fill reaches 1. A later score drop does
		// not turn it off before InitScore.
		for (int i = 0; i < 3; ++i)
		{
			if (!starOn[i] && stars[i].fillAmount >= 1f)
			{
				starOn[i] = true;
				stars[i].color = Color.white;
				Animation animation = starObjs[i].GetComponentInChildren<Animation>();
				animation.Play();
			}
		}
	}

	/// <summary>
	/// Records the indexes of live sort cards for CardSorting.
	/// </summary>
	private void InitSortCardIdx()
    {
        sortCardIdxs.Clear();
        for (int i = 0; i < MAX_MAP_TOTAL_ARRAY_CNT; ++i)
        {
            CardManager cardMgr = GetIdxCardManager(i);
            if (IsSortingCard(cardMgr))
            {
                sortCardIdxs.Add(i);
            }
        }
    }

    /// <summary>
    /// Waits one frame, runs five shuffle passes a frame apart and an easy-match pass. It rescans
    /// hints unless the hammer is armed, then releases the touch lock set by ReplaceCardSorting.
    /// </summary>
    IEnumerator CardSortAnimation()
    {
        yield return null;

        SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_29);

        for (int i = 0; i < 5; i++)
        {
            CardSorting();
            yield return null;
        }
        EasyCardSorting();
        if (!gameItem1.ItemPressed) { FindHintCard(); }
        PopupManager.Instance.IsTouchLock = false;
    }

    /// <summary>
    /// Turns off the highlight of the current hint pair, if any, and forgets it.
    /// </summary>
    void ClearHintItem()
    {
        if(hintData != null)
        {
            CardManager cardMgr1 = GetIdxCardManager(hintData.HintIdx1);
            CardManager cardMgr2 = GetIdxCardManager(hintData.HintIdx2);
            if(cardMgr1 != null && cardMgr2 != null)
            {
                cardMgr1.IsHintOn = false;
                cardMgr2.IsHintOn = false;
            }

            hintData = null;
        }
    }

    /// <summary>
    /// Setting -1 goes through the property, so the old pick loses its highlight before the
    /// optional hint rescan.
    /// </summary>
    void ClearSelectInfo(bool isFindHint)
    {
        PrevSelectCardIdx = -1;
        if(isFindHint)
        {
            FindHintCard();
        }
    }

    /// <summary>
    /// Finishes one card the effects marked CARD_DESTROY. DestroyCard lets it through because of
    /// that state, then scores and removes it. When the last card in flight lands, it plays the
    /// bomb sound and rescans hints.
    /// </summary>
    public void FinishEffectMissile(CardManager cardMgr)
    {
        DestroyCard(cardMgr, CardState.CARD_DIE);

        --missileCnt;
        if (missileCnt <= 0)
        {
            missileCnt = 0;
            SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_23);
            comboMgr.PlayBombSound();
            FindHintCard();
        }
    }

    /// <summary>
    /// True while cards are in flight, the destroy timer runs or the last cards are being cleared.
    /// </summary>
    public bool isTimeSkip()
    {
        if (missileCnt > 0)
        {
            return true;
        }
        if (destroyWaitTime > 0)
        {
            return true;
        }
        return isDestroyAllCard;
    }

    /// <summary>
    /// Removes cardMgr together with the first other live non-gold card with the same face, or with
    /// any other season card if cardMgr is one. The partner is searched over all live cards, buried
    /// or blocked ones included. Both are marked CARD_DESTROY and counted in missileCnt, and the
    /// score comes later in FinishEffectMissile. With no partner, nothing happens.
    /// </summary>
    void DestroyMissile(CardManager cardMgr, CardManager cardMgr1, CardManager cardMgr2)
    {
        bool isFind = false;
		for (int index = 0; index < MAX_MAP_TOTAL_ARRAY_CNT; ++index)
        {
            CardManager matchCardMgr = GetIdxCardManager(index);
            if (IsLiveCard(matchCardMgr) && cardMgr.Idx != matchCardMgr.Idx)
            {
                if (matchCardMgr.IsGoldMode) { continue; }

                if (cardMgr.CardNum == matchCardMgr.CardNum || (cardMgr.IsSeasonCard && matchCardMgr.IsSeasonCard))
                {
                    isFind = true;
                    if (matchCardMgr.IsIceCard || matchCardMgr.IsIce2Card)
                    {
                        matchCardMgr.CardType = CardType.CARD_NORMAL;
                    }
                    ++missileCnt;
                    DestroyCard(matchCardMgr, CardState.CARD_DESTROY);
                    // The first missile flies from cardMgr2 when it is given, otherwise from
                    // cardMgr1.
                    GameEffectManager.Instance.EffectMissileMove(matchCardMgr, gameObject, cardMgr2 == null ? cardMgr1 : cardMgr2);
                    break;
                }
            }
        }

        if (isFind)
        {
            GameEffectManager.Instance.EffectMissileMove(cardMgr, gameObject, cardMgr1);
            DestroyCard(cardMgr, CardState.CARD_DESTROY);
            ++missileCnt;
        }
    }

    /// <summary>
    /// A gold card is hammered alone. Otherwise the first other live non-gold card with the same
    /// face, or a season card for a season card, is found anywhere on the board, unfrozen and
    /// hammered with it. Without a partner, nothing is removed and the hammer is still spent.
    /// </summary>
    void DestroyHammer(CardManager cardMgr)
    {
        bool isFind = false;
        if (cardMgr.IsGoldMode)
        {
            isFind = true;
        }
        else
        {
            for (int index = 0; index < MAX_MAP_TOTAL_ARRAY_CNT; ++index)
            {
                CardManager matchCardMgr = GetIdxCardManager(index);
                if (IsLiveCard(matchCardMgr) && matchCardMgr.IsGoldMode == false)
                {
					if (cardMgr.Idx != matchCardMgr.Idx)
                    {
						if (cardMgr.CardNum == matchCardMgr.CardNum || (cardMgr.IsSeasonCard && matchCardMgr.IsSeasonCard))
						{
							isFind = true;
							if (matchCardMgr.IsIceCard || matchCardMgr.IsIce2Card)
							{
								matchCardMgr.CardType = CardType.CARD_NORMAL;
							}
							++missileCnt;
							DestroyCard(matchCardMgr, CardState.CARD_DESTROY);
							GameEffectManager.Instance.EffectHammer(matchCardMgr, gameObject);
							break;
						}
					}
                }
            }
        }
        if (isFind)
        {
			++missileCnt;
			DestroyCard(cardMgr, CardState.CARD_DESTROY);
			GameEffectManager.Instance.EffectHammer(cardMgr, gameObject);
		}
    }

    /// <summary>
    /// Swaps face, state, gold and gem between two cells. Card type moves only when either is a
    /// fork card, so ice, wood, block and similar types stay with their cell.
    /// </summary>
    void ChangeCard(CardManager mgr1, CardManager mgr2)
    {
        if (mgr1.Idx == mgr2.Idx) { return; }

        int cardNum1 = mgr1.CardNum;
        bool isGoldMode1 = mgr1.IsGoldMode;
        CardState cardState1 = mgr1.CardState;
        CardType cardType1 = mgr1.CardType;
        GemType gemType1 = mgr1.GemType;

        mgr1.CardNum = mgr2.CardNum;
        mgr1.CardState = mgr2.CardState;
        mgr1.IsGoldMode = mgr2.IsGoldMode;
        mgr1.GemType = mgr2.GemType;

        mgr2.CardNum = cardNum1;
        mgr2.CardState = cardState1;
        mgr2.IsGoldMode = isGoldMode1;
        mgr2.GemType = gemType1;

        if(mgr1.IsForkCard || mgr2.IsForkCard)
        {
            mgr1.CardType = mgr2.CardType;
            mgr2.CardType = cardType1;
        }
    }

    /// <summary>
    /// Maps a packed Idx back to its cell; any index outside 0 to MAX_MAP_TOTAL_ARRAY_CNT - 1,
    /// including -1, gives null.
    /// </summary>
    private CardManager GetIdxCardManager(int idx)
    {
		if (idx < 0 || idx >= MAX_MAP_TOTAL_ARRAY_CNT) { return null; }
		int f = GameUtils.GetIdxToF(idx);
        int x = GameUtils.GetIdxToX(idx);
		int y = GameUtils.GetIdxToY(idx);
		return cardMgrs[f, y, x];
	}

	/// <summary>
	/// Ignored when no cards are left, including the -1 that CheckClearGame sets. Otherwise every
	/// UI element under the touch point is raycast and passed to CheckTouchCard.
	/// </summary>
	public void TouchBegan(Vector3 position)
    {
        if(totalCardCnt <= 0) { return; }
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = position;
        List<RaycastResult> raycastResult = new List<RaycastResult>();
		EventSystem.current.RaycastAll(eventData, raycastResult);

        CardManager downCardMgr = CheckTouchCard(position, raycastResult);
        if (downCardMgr != null)
        {
            // With the hammer armed, a gold, normal or question card takes the hammer. Any other
            // kind cancels it through PressItemBomb, which also refunds a paid hammer.
            if(gameItem1.ItemPressed)
            {
				if (downCardMgr.IsGoldMode || downCardMgr.IsNormalCard || downCardMgr.IsQuestionCard)
                {
                    comboMgr.AddCombo();
                    useItemBomb(downCardMgr);
                    ClearSelectInfo(true);
                }
                else
                {
                    PressItemBomb();
                }
            }
            else
            {
				// Gold cards are removed alone on a single tap and count for the combo.
				if (downCardMgr.IsGoldMode)
                {
                    comboMgr.AddCombo();
                    DestroyCard(downCardMgr, CardState.CARD_DIE);
                    comboMgr.PlayBombSound();
                    ClearSelectInfo(true);
                }
                else
                {
                    // 카드 양쪽에 닿아 있는 경우 아무것도 못함
                    if (IsSideCardCnt(downCardMgr) == 2)
                    {
						ClearCombo(true);
						downCardMgr.ShakeCard();
						ClearSelectInfo(false);
						SoundManager.Instance.PlayEffect(SoundEType.nopick);

					}
                    else if(downCardMgr.IsLightningBronzeCard || downCardMgr.IsLightningSilverCard || downCardMgr.IsLightningGoldCard)
                    {
						ClearCombo(true);
						downCardMgr.ShakeCard();
						ClearSelectInfo(false);
                    }
					else
                    {
						// The setter releases any earlier pick first, then the new card is
						// highlighted as the first half of a pair.
						PrevSelectCardIdx = downCardMgr.Idx;
						downCardMgr.TouchCard(true);
						SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_41);
					}
                }
            }
        }
        else
        {
            ClearSelectInfo(false);
        }
    }

    public void TouchEnd(Vector3 position)
	{

	}

	/// <summary>
	/// Disarms the hammer and hides its line; the combo count is reset only when isInit is true.
	/// </summary>
	private void ClearCombo(bool isInit)
	{
        if (isInit)
        {
			comboMgr.InitCombo();
		}

        hammerLine.IsShow = false;
		gameItem1.ItemPressed = false;
	}

    /// <summary>
    /// Arms a free hammer as a combo reward, with nothing to refund on cancel, when a free normal
    /// card exists.
    /// </summary>
    public void ShowComboBonus()
    {
        if (touchEnableCount > 0)
        {
            isHammerUseDia = false;
            UseGameItem(ItemType.Hammer);
        }
    }

    /// <summary>
    /// The refund flag is cleared before boxMgr restores the last removed pair through RestoreCard.
    /// </summary>
    public void UseItemRollBack()
    {
        isHammerUseDia = false;
        boxMgr.OnClickBtnRestore();
    }

	/// <summary>
	/// Arms the hammer. With isSort it also reshuffles, and because the hammer stays armed,
	/// CardSortAnimation skips its hint scan. Without isSort, cancelling later adds one hammer to
	/// inventory.
	/// </summary>
	public void UseCrashItem(bool isSort)
	{
		UseGameItem(ItemType.Hammer);
        if(isSort)
        {
            isHammerUseDia = false;
            ReplaceCardSorting();
		}
        else
        {
            isHammerUseDia = true;
        }
        RefreshShopData();
	}

	public void ShowGameOver()
	{
        SoundManager.Instance.Stop();
        SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_72);
        PopupManager.Instance.ShowGameFail();
    }

	public void FinishHalloween()
	{
		PopupManager.Instance.IsTouchLock = false;
		SoundManager.Instance.Stop();
		PopupManager.Instance.ShowGameSuccess2(gameObject);
	}

	public void ShowGameResultHalloweenPopup()
	{
		PopupManager.Instance.ShowGameResult2(gameObject);
	}

	public void ShowGameResultPopup()
    {
        PopupManager.Instance.ShowGameResult(gameObject);
    }

    /// <summary>
    /// The combo goes up before both removals, so each card scores at the new multiplier. A hammer
    /// card queues the HAMMER bonus before DestroyCard, where a gem roll on either card can still
    /// replace it.
    /// </summary>
    void DestroySelectCard(CardManager cardMgr1, CardManager cardMgr2)
    {
        comboMgr.AddCombo();

		if (cardMgr1.IsHammerCard)
		{
			bonusGemType = GemBonusType.HAMMER;
		}

		DestroyCard(cardMgr1, CardState.CARD_DIE);
        DestroyCard(cardMgr2, CardState.CARD_DIE);

		if (cardMgr1.IsIceBarCard || cardMgr1.IsIceBar2Card)
		{
			SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_05);
		}
		else
		{
			comboMgr.PlayBombSound();
		}
	}

    /// <summary>
    /// Picks the card a touch lands on, resolving pairs on the way. A touch on a bat object cancels
    /// everything. Among free, uncovered cards hit, it may remove the hinted pair or the pair
    /// formed with the earlier pick and then return null. Otherwise it returns the hit card nearest
    /// to the touch point.
    /// </summary>
    CardManager CheckTouchCard(Vector3 position, List<RaycastResult> raycastResults)
    {
		int raycastCnt = 0;
		float minDistance = 0f;
		CardManager findCardMgr = null;
		CardManager prevCardMgr = GetIdxCardManager(PrevSelectCardIdx);

		Camera[] cams = Camera.allCameras;
		if (cams.Length <= 0) { return null; }
		// Raycast hits are UI objects, so the touch is moved into world space with the first
		// camera to compare against card transforms.
		position = cams[0].ScreenToWorldPoint(position);

		if (raycastResults != null)
        {
			foreach (RaycastResult result in raycastResults)
			{
				if (result.gameObject != null && result.gameObject.tag.Equals(TAG_BAT))
                {
                    csDebug.d(">>>>>>>> Click Bat");
					return null;
                }
            }
        }

		if (raycastResults != null)
        {
			foreach (RaycastResult result in raycastResults)
            {
                if (result.gameObject != null && result.gameObject.tag.Equals(TAG_CARD))
                {
					GameObject uiElement = result.gameObject.gameObject;
					// Distance in the 2D plane from the touch to the card centre, used to prefer
					// the nearest of overlapping hits.
					float distance = Vector2.Distance((Vector2)position, (Vector2)uiElement.transform.position);
					
					CardManager cardMgr1 = uiElement.GetComponent<CardManager>();
                    if (IsTouchCard(cardMgr1))
                    {
                        // 내 머리에 카드가 없는지 확인                  
                        if (IsTopEmptyCard(cardMgr1))
                        {
                            // 힌트 존재
                            if (hintData != null)
                            {
								CardManager hintCardMgr1 = GetIdxCardManager(hintData.HintIdx1);
								CardManager hintCardMgr2 = GetIdxCardManager(hintData.HintIdx2);
								bool isHint = false;
								// Tapping either card of the shown hint removes the whole hinted
								// pair at once, even with no earlier pick.
								if (hintCardMgr1 != null && hintCardMgr1.Idx == cardMgr1.Idx) { isHint = true; }
								if (hintCardMgr2 != null && hintCardMgr2.Idx == cardMgr1.Idx) { isHint = true; }
								if (isHint)
								{
                                    if (cardMgr1.IsStoneHammerCard)
                                    {
										DestroySelectCard(hintCardMgr1, hintCardMgr2);
										// After a stone-hammer pair goes, blocks next to the card
										// that was not tapped are broken.
										if (hintCardMgr1.Idx == cardMgr1.Idx) { CheckDestroyStoneCard(hintCardMgr2); }
										else { CheckDestroyStoneCard(hintCardMgr1); }
										ClearSelectInfo(true);
										return null;
									}

									// Key cards also clear every bundle of the same metal. An ice
									// bar fires one DestroyIceBar missile, and a double ice bar
									// fires two.
									DestroySelectCard(hintCardMgr1, hintCardMgr2);
                                    if (cardMgr1.IsKeyBronzeCard)
                                    {
                                        DestroyAllTypeCard(CardType.CARD_BUNDLE_BRONZE);
                                    }
                                    else if (cardMgr1.IsKeySilverCard)
                                    {
                                        DestroyAllTypeCard(CardType.CARD_BUNDLE_SILVER);
                                    }
                                    else if (cardMgr1.IsKeyGoldCard)
                                    {
                                        DestroyAllTypeCard(CardType.CARD_BUNDLE_GOLD);
                                    }
                                    else if (cardMgr1.IsIceBarCard)
                                    {
                                        DestroyIceBar(hintCardMgr1, hintCardMgr2);
                                    }
                                    else if (cardMgr1.IsIceBar2Card)
                                    {
                                        DestroyIceBar(hintCardMgr1, hintCardMgr2);
										DestroyIceBar(hintCardMgr1, hintCardMgr2);
									}
									ClearSelectInfo(true);
									return null;
								}
								else
                                {
                                    ClearHintItem();
                                }
                            }


                            if (prevCardMgr != null)
                            {
                                // 드래그를 시작한 카드와 이번앤드가 다른 카드
                                if (prevCardMgr.Idx != cardMgr1.Idx)
                                {
                                    // 드래그를 시작한 카드와 이번앤드 카드 모두 한쪽면만 붙어 있을 경우
                                    if (IsSideCardCnt(prevCardMgr) < 2)
                                    {
                                        // A stone hammer or lightning card as first pick forms no
                                        // pair here, so the touch falls through to the
                                        // nearest-card selection.
                                        if (prevCardMgr.IsStoneHammerCard)
                                        {
                                        }
                                        else if (prevCardMgr.IsLightningBronzeCard || prevCardMgr.IsLightningSilverCard || prevCardMgr.IsLightningGoldCard)
                                        {
                                        }
                                        else if (prevCardMgr.IsHammerBronzeCard)
                                        {
                                            if (cardMgr1.IsLightningBronzeCard)
                                            {
												DestroySelectCard(prevCardMgr, cardMgr1);
												ClearSelectInfo(true);
                                                return null;
											}
										}
										else if (prevCardMgr.IsHammerSilverCard)
										{
											if (cardMgr1.IsLightningSilverCard)
                                            {
												DestroySelectCard(prevCardMgr, cardMgr1);
												ClearSelectInfo(true);
                                                return null;
                                            }
                                        }
										else if (prevCardMgr.IsHammerGoldCard)
										{
											if (cardMgr1.IsLightningGoldCard)
                                            {
												DestroySelectCard(prevCardMgr, cardMgr1);
												ClearSelectInfo(true);
                                                return null;
                                            }
                                        }
										else
										{
											if (IsSideCardCnt(cardMgr1) < 2)
											{
												// Two cards pair when their faces match, or when
												// both are season cards whatever their faces.
												if (prevCardMgr.CardNum == cardMgr1.CardNum || (prevCardMgr.IsSeasonCard && cardMgr1.IsSeasonCard))
                                                {
													DestroySelectCard(prevCardMgr, cardMgr1);
                                                    if (cardMgr1.IsKeyBronzeCard)
                                                    {
                                                        DestroyAllTypeCard(CardType.CARD_BUNDLE_BRONZE);
                                                    }
													else if (cardMgr1.IsKeySilverCard)
                                                    {
														DestroyAllTypeCard(CardType.CARD_BUNDLE_SILVER);
													}
													else if (cardMgr1.IsKeyGoldCard)
                                                    {
														DestroyAllTypeCard(CardType.CARD_BUNDLE_GOLD);
													}
													else if (cardMgr1.IsIceBarCard)
                                                    {
                                                        DestroyIceBar(prevCardMgr, cardMgr1);
                                                    }
													else if (cardMgr1.IsIceBar2Card)
													{
                                                        DestroyIceBar(prevCardMgr, cardMgr1);
														DestroyIceBar(prevCardMgr, cardMgr1);
													}
													ClearSelectInfo(true);
                                                    return null;
                                                }
											}
                                        }
                                    }
                                }
							}
							else
                            {
                                // 라이트볼트는 맨처음 카드가 될수없다.
                                if (cardMgr1.IsLightningBronzeCard || cardMgr1.IsLightningSilverCard || cardMgr1.IsLightningGoldCard)
                                {
                                    // With nothing picked, lightning cards are skipped as
                                    // candidates, so a lightning card can only be the second card
                                    // of a pair.
                                    continue;
                                }
                            }

							// 찾은 카드들중 가장 좌표 거리 가까운 카드
							if (findCardMgr == null)
							{
								findCardMgr = cardMgr1;
								minDistance = distance;
							}
							else
							{
								if (minDistance > distance)
								{
									findCardMgr = cardMgr1;
									minDistance = distance;
								}
							}
						}
                    }
					else
                    {
						// Non-touchable cards such as blocks land here. A stone hammer as first
						// pick removes a live, uncovered block together with itself, then breaks
						// neighbouring blocks.
						if (prevCardMgr != null)
                        {
                            if (prevCardMgr != null && prevCardMgr.IsStoneHammerCard)
                            {
                                if (IsLiveCard(cardMgr1))
                                {
                                    if (IsTopEmptyCard(cardMgr1))
                                    {
                                        if(cardMgr1.IsBlockCard)
                                        {
											DestroySelectCard(prevCardMgr, cardMgr1);
											CheckDestroyStoneCard(cardMgr1);
											ClearSelectInfo(true);
											return null;
										}
                                    }
                                }
                            }
                        }
                    }
				    raycastCnt++;
				}
			}
        }

		return findCardMgr;
    }

    /// <summary>
    /// Rebuilds the hint list and the board-state counters from scratch, then settles the turn.
    /// Hints are a single gold card, a stone hammer with a free block, a hammer with its lightning
    /// of the same metal, or two free cards that pair. Covered or side-locked cards are dimmed when
    /// glasses are in use.
    /// </summary>
    void FindHintCard()
    {
        // 힌트 정보 초기화
        ClearHintItem();
        gameHintMgr.ClearHint();

        int max = MAX_MAP_TOTAL_ARRAY_CNT;
        int freeCardCnt = 0;
        int touchCardCnt = 0;

        touchEnableCount = 0;

        // Partners are searched only at later indexes, so each pair is added once, from its lower
        // index; the stone-hammer case scans the whole board instead.
        for (int index1 = 0; index1 < max - 1; ++index1)
        {
            CardManager cardMgr1 = GetIdxCardManager(index1);
            if (cardMgr1 != null)
            {
                // Every card is shown normally first; only covered or side-locked ones are dimmed
                // again below.
                cardMgr1.IsShowEasy = true;
                // 카드가 터지거나 또는 비어 있는 카드가 아닌 경우
                if (IsTouchCard(cardMgr1))
                {
                    touchCardCnt++;

                    if (IsTopEmptyCard(cardMgr1))
                    {
                        if (cardMgr1.IsGoldMode)
                        {
                            gameHintMgr.AddHint(cardMgr1.Idx, -1);
                            continue;
                        }
                        else if (cardMgr1.IsStoneHammerCard)
                        {
                            if (IsSideCardCnt(cardMgr1) < 2)
                            {
								for (var block = 0; block < max; block++)
								{
                                    if(index1 != block)
                                    {
										CardManager blockMgr = GetIdxCardManager(block);
										if (IsLiveCard(blockMgr) && IsTopEmptyCard(blockMgr) && blockMgr.IsBlockCard)
                                        {
											gameHintMgr.AddHint(cardMgr1.Idx, blockMgr.Idx);
                                            break;
                                        }
                                    }
								}
							}
						}
						else if (cardMgr1.IsHammerBronzeCard || cardMgr1.IsHammerSilverCard || cardMgr1.IsHammerGoldCard)
                        {
							if (IsSideCardCnt(cardMgr1) < 2)
                            {
                                for (int index2 = index1 + 1; index2 < max; index2++)
                                {
                                    CardManager cardMgr2 = GetIdxCardManager(index2);
                                    if (IsLiveCard(cardMgr2) && IsTopEmptyCard(cardMgr2))
                                    {
                                        if ((cardMgr1.IsHammerBronzeCard && cardMgr2.IsLightningBronzeCard) ||
											(cardMgr1.IsHammerSilverCard && cardMgr2.IsLightningSilverCard) ||
											(cardMgr1.IsHammerGoldCard && cardMgr2.IsLightningGoldCard))
                                        {
                                            gameHintMgr.AddHint(cardMgr1.Idx, cardMgr2.Idx);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else if (cardMgr1.IsLightningBronzeCard || cardMgr1.IsLightningSilverCard || cardMgr1.IsLightningGoldCard)
                        {
							for (int index2 = index1 + 1; index2 < max; index2++)
							{
								CardManager cardMgr2 = GetIdxCardManager(index2);
                                if (IsLiveCard(cardMgr2) && IsTopEmptyCard(cardMgr2) && IsSideCardCnt(cardMgr2) < 2)
                                {
                                    if ((cardMgr2.IsHammerBronzeCard && cardMgr1.IsLightningBronzeCard) ||
										(cardMgr2.IsHammerSilverCard && cardMgr1.IsLightningSilverCard) ||
										(cardMgr2.IsHammerGoldCard && cardMgr1.IsLightningGoldCard))
                                    {
										gameHintMgr.AddHint(cardMgr1.Idx, cardMgr2.Idx);
										break;
									}
                                }
							}
						}
                        else
						{
                            // 카드 양쪽에 닿아 있는 경우 아무것도 못함
                            if (IsSideCardCnt(cardMgr1) < 2)
                            {
                                // freeCardCnt counts free cards of the plain kinds;
                                // touchEnableCount narrows this to normal and question cards,
                                // which the hammer accepts.
                                ++freeCardCnt;

                                if (cardMgr1.IsNormalCard || cardMgr1.IsQuestionCard)
                                {
                                    ++touchEnableCount;
                                }

                                for (int index2 = index1 + 1; index2 < max; index2++)
                                {
									CardManager cardMgr2 = GetIdxCardManager(index2);

                                    if (IsTouchCard(cardMgr2) && IsTopEmptyCard(cardMgr2) && cardMgr2.IsGoldMode == false)
                                    {
                                        if (IsSideCardCnt(cardMgr2) < 2)
                                        {
                                            if(cardMgr1.IsSeasonCard && cardMgr2.IsSeasonCard)
                                            {
												gameHintMgr.AddHint(cardMgr1.Idx, cardMgr2.Idx);
												break;
											}
                                            else
                                            {
												if (cardMgr1.CardNum == cardMgr2.CardNum)
												{
                                                    if(cardMgr1.IsHammerBronzeCard || cardMgr1.IsHammerSilverCard || cardMgr1.IsHammerGoldCard || 
                                                       cardMgr1.IsLightningBronzeCard || cardMgr1.IsLightningSilverCard || cardMgr1.IsLightningGoldCard)
                                                    {
                                                        continue;
                                                    }
                                                    gameHintMgr.AddHint(cardMgr1.Idx, cardMgr2.Idx);
													break;
												}
                                            }
                                        }
                                    }
								}
							}
							else
                            {
                                if (GameDataManager.Instance.UseGlasses || GameDataManager.Instance.IsGlassOn)
                                {
									cardMgr1.IsShowEasy = false;
								}
							}
						}
					}
                    else
                    {
						if (GameDataManager.Instance.UseGlasses || GameDataManager.Instance.IsGlassOn)
                        {
							cardMgr1.IsShowEasy = false;
						}
					}
				}
            }
        }

        labelHintCardCnt.text = string.Format("x {0}", gameHintMgr.GetHintCount());

        // End-of-turn decisions run only when the hammer is not armed, touchable cards remain and
        // the board is not being cleared. A pending gem bonus takes the turn first.
        if (!gameItem1.ItemPressed && touchCardCnt > 0 && !isDestroyAllCard)
        {
			if (bonusGemType != GemBonusType.NONE)
            {
                StartCoroutine(EventGemBonus(bonusGemType));
                bonusGemType = GemBonusType.NONE;
                return;
            }

            if (gameHintMgr.GetHintCount() == 0)
            {
                bonusGemType = GemBonusType.NONE;
                // In timer mode with no hints, the check waits while missiles are still flying. A
                // single free card gives the hammer last chance if it is normal or question, and
                // ends the game otherwise. With several free cards, the first no-hint turn
                // reshuffles and the next one offers the last chance.
                if (GameDataManager.Instance.IsTimerMode)
                {
                    if (missileCnt > 0) { return; }
                    if (!gameItem1.ItemPressed)
                    {
						if (freeCardCnt == 1)
						{
							if (touchEnableCount > 0)
							{
                                StartCoroutine(ShowLastChanceBonus(1));
                            }
							else
							{
                                clearPoison();
                                ShowGameOver();
                            }
						}
						else
						{
                            if (isFindHintCard)
                            {
                                StartCoroutine(ShowLastChanceBonus(1));
                                return;
                            }
							isFindHintCard = true;
							ReplaceCardSorting();
                        }
                    }
                }
                else
                {
					// Outside timer mode, a board without hints goes straight to the general
					// last-chance popup.
					StartCoroutine(ShowLastChanceBonus(0));
				}
            }
            else
            {
                // Finding any hint re-arms the automatic reshuffle for the next dead board.
                isFindHintCard = false;
            }
        }
    }

    public void clearPoison()
    {
        poisionMgr.clear();
    }

    /// <summary>
    /// Runs once when the last card goes. Setting totalCardCnt to -1 makes later calls do nothing
    /// and stops touches. Touch stays locked until destroy effects finish, then the game moves to
    /// the next stage after 0.8 s or shows the success popup.
    /// </summary>
    IEnumerator CheckClearGame()
    {
		// 종료시에 초기값 처리
		if (totalCardCnt < 0)
        {
            yield return null;
        }
        else if (totalCardCnt == 0)
        {
            clearPoison();
            totalCardCnt = -1;
			ClearCombo(false);
			PopupManager.Instance.IsTouchLock = true;

			while (true)
			{
				if (destroyWaitTime <= 0f) { break; }
				yield return null;
			}

			if (GameDataManager.Instance.HasNextGame())
            {
                diaCardCnt = 0;
				totalCardCnt = 0;
				normalCardCnt = 0;
				hammerLine.IsShow = false;
                gameController.moveNextStage();
                yield return new WaitForSeconds(0.8f);
                PopupManager.Instance.IsTouchLock = false;
            }
            else
            {
				PopupManager.Instance.IsTouchLock = false;
				SoundManager.Instance.Stop();
			    PopupManager.Instance.ShowGameSuccess(gameObject);
            }
        }
    }

    /// <summary>
    /// Waits for destroy effects to finish and shows nothing if the hammer was armed in the
    /// meantime; type 0 is the general last-chance popup and type 1 the hammer offer.
    /// </summary>
    IEnumerator ShowLastChanceBonus(int type)
    {
		while (true)
		{
			if (destroyWaitTime <= 0f) { break; }
			yield return null;
		}

		if(!gameItem1.ItemPressed)
		{
            clearPoison();
			if (type == 0)
            {
				PopupManager.Instance.ShowGameLastChance(gameObject);
            }
            else if(type == 1)
            {
				PopupManager.Instance.ShowGameLastChanceHammer(gameObject);
			}
        }
    }

	/// <summary>
	/// Waits one frame, then applies the reward. MISSILE fires from the card that rolled it, SORT
	/// reshuffles, HAMMER arms a hammer without refund, and HINT highlights a pair.
	/// </summary>
	IEnumerator EventGemBonus(GemBonusType type)
	{
		yield return null;

		if (type == GemBonusType.MISSILE)
        {
            DestroyIceBar(bonusCardMgr, null);
		}
        else if (type == GemBonusType.SORT)
        {
			ReplaceCardSorting();
		}
        else if (type == GemBonusType.HAMMER)
        {
			UseGameItem(ItemType.Hammer);
		}
		else if (type == GemBonusType.HINT)
        {
			UseHintItem();
		}
	}

    /// <summary>
    /// Walks floors from the top down and marks every live card of the given bundle type
    /// CARD_DESTROY with a lock effect, counting each in missileCnt like a missile.
    /// </summary>
    void DestroyAllTypeCard(CardType type)
    {
		for (int z = MAP_FLOOR - 1; z >= 0; --z)
        {
			for (int y = 0; y < MAP_HEIGHT; ++y)
			{
				for (int x = 0; x < MAP_WIDTH; ++x)
				{
					CardManager cardMgr = cardMgrs[z, y, x];
					if (IsLiveCard(cardMgr))
					{
						if (cardMgr.CardType == type)
                        {
							++missileCnt;
							DestroyCard(cardMgr, CardState.CARD_DESTROY);
							GameEffectManager.Instance.EffectKeyLock(cardMgr, gameObject);
						}
					}
				}
			}
		}
    }

    /// <summary>
    /// Undoes one removed pair. Both cards count back as live sort cards, the exact score they gave
    /// is taken back and they return to play. Then the label and hints are refreshed.
    /// </summary>
    public void RestoreCard(CardManager cardMgr1, CardManager cardMgr2)
    {
        totalCardCnt += 2;
        normalCardCnt += 2;

        MinusScore(cardMgr1.DestroyScore + cardMgr2.DestroyScore);

		cardMgr1.gameObject.SetActive(true);
        cardMgr1.CardState = CardState.CARD_GAME;

		cardMgr2.gameObject.SetActive(true);
        cardMgr2.CardState = CardState.CARD_GAME;

        if (GameDataManager.Instance.GameMapInfo.MissionType == MissionType.Coin)
        {
            labelRemainCardCnt.text = string.Format("x {0}", totalCardCnt);
        }
        else if (GameDataManager.Instance.GameMapInfo.MissionType == MissionType.Dia)
        {
            labelRemainCardCnt.text = string.Format("x {0}", diaCardCnt);
        }
        FindHintCard();
    }

    /// <summary>
    /// Two modes. CARD_DESTROY only marks the card, taking it out of the live set, and starts the
    /// long wait. Any other state finishes the card: bonus rolls, score, effect, counters, label
    /// and follow-up chains. A card already marked CARD_DESTROY may still be finished; other dead
    /// cards are ignored.
    /// </summary>
    void DestroyCard(CardManager cardMgr, CardState state)
    {
        if(cardMgr == null) { return; }

        if (state == CardState.CARD_DESTROY)
        {
            cardMgr.CardState = state;
            destroyWaitTime = 10;
        }
        else
        {
            if(!IsLiveCard(cardMgr) && cardMgr.CardState != CardState.CARD_DESTROY) { return; }
            // Bonus rolls happen only for gem cards not marked CARD_DESTROY earlier. The rolls run
            // in the order SORT, HAMMER, MISSILE, HINT and each success overwrites the last, so
            // with several hits the later one wins.
            if (cardMgr.CardState != CardState.CARD_DESTROY)
            {
                if(cardMgr.GemType != GemType.NONE)
                {
                    int chance;

					// 보드게임은 파괴시 추가 보너스 확률 체크
					chance = GameDataManager.Instance.GetTreasureBonus(GemBonusType.SORT, cardMgr.GemType);
					if (chance > 0)
					{
						if (csRandom.getRandom(100) < chance)
						{
							bonusGemType = GemBonusType.SORT;
						}
					}

					chance = GameDataManager.Instance.GetTreasureBonus(GemBonusType.HAMMER, cardMgr.GemType);
					if (chance > 0)
					{
						if (csRandom.getRandom(100) < chance)
						{
							bonusGemType = GemBonusType.HAMMER;
						}
					}

					chance = GameDataManager.Instance.GetTreasureBonus(GemBonusType.MISSILE, cardMgr.GemType);
					if (chance > 0)
					{
						if (csRandom.getRandom(100) < chance)
						{
							bonusCardMgr = cardMgr;
							bonusGemType = GemBonusType.MISSILE;
						}
					}

					chance = GameDataManager.Instance.GetTreasureBonus(GemBonusType.HINT, cardMgr.GemType);
					if (chance > 0)
					{
						if (csRandom.getRandom(100) < chance)
						{
							bonusGemType = GemBonusType.HINT;
						}
					}
                }
            }

            // A tornado card always queues a reshuffle, replacing any rolled bonus.
            if (cardMgr.IsTornadoCard)
            {
                bonusGemType = GemBonusType.SORT;
            }
            else if (cardMgr.IsIceCard || cardMgr.IsIce2Card)
            {
                cardMgr.CardType = CardType.CARD_NORMAL;
            }   

            if (cardMgr.IsGoldMode)
            {
                // The scored amount is kept on the card so RestoreCard can subtract it.
                cardMgr.DestroyScore = AddScore(SCORE_GOLD);
            }
            else
            {
                cardMgr.DestroyScore = AddScore(SCORE_NORMAL);
            }

			if (cardMgr.IsLightningBronzeCard || cardMgr.IsLightningSilverCard || cardMgr.IsLightningGoldCard)
			{
				GameEffectManager.Instance.EffectThunderbolt(cardMgr, gameObject);
			}
            else if(cardMgr.IsSeasonCard)
            {
                GameEffectManager.Instance.EffectSeason(cardMgr.CurPosition);
            }
            else if(cardMgr.IsWoodCard)
            {
                GameEffectManager.Instance.EffectBombWood(cardMgr.CurPosition);
            }
			else if(cardMgr.IsBlockCard)
			{
				GameEffectManager.Instance.EffectBombStoneBlock(cardMgr.CurPosition);
            }
		    else
            {
				GameEffectManager.Instance.CardBomb(cardMgr.CurPosition);
			}

            bool isCheckDiaAll = false;
            --totalCardCnt;

   			if(cardMgr.IsDiaCard)
            {
                GameEffectManager.Instance.ShowDiamond(cardMgr.CurPosition);
                --diaCardCnt;
                if (diaCardCnt <= 0)
                {
                    isCheckDiaAll = true;
                }
            }
			else if (cardMgr.IsSortCard)
			{
				// Sort-card gems fly to the box. Plain normal or question cards that are not gold
				// are also registered with boxMgr, which UseItemRollBack asks to restore.
				--normalCardCnt;
                if(cardMgr.GemType != GemType.NONE)
                {
					GameEffectManager.Instance.MoveCard(cardMgr, boxMgr, this);
                    cardMgr.GemType = GemType.NONE;
				}
                if((cardMgr.IsNormalCard || cardMgr.IsQuestionCard) && cardMgr.IsGoldMode == false)
                {
					GameEffectManager.Instance.MoveCard(cardMgr, boxMgr, this);
					boxMgr.AddCardManager(cardMgr);
				}
			}

            cardMgr.gameObject.SetActive(false);
			cardMgr.CardState = state;
			// Finishing any card sets the wait to 1 s, which also shortens a 10 s wait left by
			// earlier marks.
			destroyWaitTime = 1;

			if (GameDataManager.Instance.GameMapInfo.MissionType == MissionType.Coin)
            {
                labelRemainCardCnt.text = string.Format("x {0}", totalCardCnt);
            }
            else if (GameDataManager.Instance.GameMapInfo.MissionType == MissionType.Dia)
			{
                labelRemainCardCnt.text = string.Format("x {0}", diaCardCnt);
			}

            // The last card starts the clear. When no sort or diamond cards remain, or the last
            // diamond just went, the remaining blockers are removed one per frame. Otherwise
            // neighbours react: ice around any removed card thaws, and wood reacts only when the
            // removed card was not wood itself.
            if(totalCardCnt >= 0)
            {
                if (totalCardCnt == 0)
                {
                    isDestroyAllCard = true;
                    StartCoroutine(CheckClearGame());
                }
                else if (normalCardCnt == 0 && diaCardCnt == 0)
                {
                    isDestroyAllCard = true;
                    StartCoroutine(DestroyAllCard());
                }
                else if (isCheckDiaAll)
                {
                    isDestroyAllCard = true;
                    StartCoroutine(DestroyAllCard());
                }
                else if (!cardMgr.IsWoodCard)
                {
                    CheckDestroyIceCard(cardMgr);
                    CheckDestroyWoodCard(cardMgr);
                    StartCoroutine(DestroyWoodCard(cardMgr));
                }
                else
                {
                    CheckDestroyIceCard(cardMgr);
                }
			}      
        }
    }

    /// <summary>
    /// Marks every live wood card touching cardMgr as CARD_DESTROY and recurses from each. Marked
    /// cards are no longer live, so each is visited once and the chain ends. DestroyWoodCard later
    /// finishes the marked ones.
    /// </summary>
    bool CheckDestroyWoodCard(CardManager cardMgr)
    {       
		bool destroy = false;

		int idx = cardMgr.Idx;
		int f = GameUtils.GetIdxToF(idx);
        int x = GameUtils.GetIdxToX(idx);
        int y = GameUtils.GetIdxToY(idx);
        // Neighbours sit two cells away vertically or horizontally, with up to one cell of offset
        // along the other axis.
        for (int i = -1; i <= 1; ++i)
        {
            if (IsWoodCard(f, y - 2, x + i))
            {
                destroy = true;
					
                CardManager mgr = GetCardMgr(f, y - 2, x + i);
                DestroyCard(mgr, CardState.CARD_DESTROY);
					
                CheckDestroyWoodCard(mgr);
            }

            if (IsWoodCard(f, y + 2, x + i))
            {
                destroy = true;

                CardManager mgr = GetCardMgr(f, y + 2, x + i);
                DestroyCard(mgr, CardState.CARD_DESTROY);
					
                CheckDestroyWoodCard(mgr);
            }
        }

        for (int i = -1; i <= 1; ++i)
        {
            if (IsWoodCard(f, y + i, x - 2))
            {
                destroy = true;

                CardManager mgr = GetCardMgr(f, y + i, x - 2);
                DestroyCard(mgr, CardState.CARD_DESTROY);

                CheckDestroyWoodCard(mgr);
            }

            if (IsWoodCard(f, y + i, x + 2))
            {
                destroy = true;

                CardManager mgr = GetCardMgr(f, y + i, x + 2);
                DestroyCard(mgr, CardState.CARD_DESTROY);

                CheckDestroyWoodCard(mgr);
            }
        }

        return destroy;
    }

    /// <summary>
    /// Finishes the wood cards CheckDestroyWoodCard marked, one per frame, and starts a new pass
    /// from each so the whole marked group is scored and removed. The sound plays once per pass
    /// that found any.
    /// </summary>
    IEnumerator DestroyWoodCard(CardManager cardMgr)
    {
        bool isDestroy = false;
        int idx = cardMgr.Idx;       
        int f = GameUtils.GetIdxToF(idx);
        int x = GameUtils.GetIdxToX(idx);
        int y = GameUtils.GetIdxToY(idx);
        for (int i = -1; i <= 1; ++i)
        {
            if (IsWoodCardDestroy(f, y - 2, x + i))
            {
                isDestroy = true;

                CardManager mgr = GetCardMgr(f, y - 2, x + i);
				DestroyCard(mgr, CardState.CARD_DIE);

				yield return null;
				StartCoroutine(DestroyWoodCard(mgr));
			}

            if (IsWoodCardDestroy(f, y + 2, x + i))
            {
                isDestroy = true;

                CardManager mgr = GetCardMgr(f, y + 2, x + i);
				DestroyCard(mgr, CardState.CARD_DIE);

				yield return null;
				StartCoroutine(DestroyWoodCard(mgr));
			}
        }

        for (int i = -1; i <= 1; ++i)
        {
            if (IsWoodCardDestroy(f, y + i, x - 2))
            {
                isDestroy = true;

                CardManager mgr = GetCardMgr(f, y + i, x - 2);
				DestroyCard(mgr, CardState.CARD_DIE);

				yield return null;
				StartCoroutine(DestroyWoodCard(mgr));
			}

            if (IsWoodCardDestroy(f, y + i, x + 2))
            {
                isDestroy = true;

                CardManager mgr = GetCardMgr(f, y + i, x + 2);
				DestroyCard(mgr, CardState.CARD_DIE);

                yield return null;
                StartCoroutine(DestroyWoodCard(mgr));
			}
		}

        yield return null;
        if (isDestroy) { SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_29); }
	}

    /// <summary>
    /// True for a live block card in the cell; empty or out-of-range cells give false.
    /// </summary>
    bool IsStoneCard(int f, int y, int x)
    {
        CardManager cardMgr = GetCardMgr(f, y, x);
        if (IsLiveCard(cardMgr))
        {
            if (cardMgr.IsBlockCard) { return true; }
        }
        return false;
    }

    /// <summary>
    /// Removes every live block touching cardMgr, scoring each, and recurses from it; removed
    /// blocks are no longer live, so the spread stops when no block touches.
    /// </summary>
    bool CheckDestroyStoneCard(CardManager cardMgr)
    {
		bool destroy = false;

		int idx = cardMgr.Idx;
		int f = GameUtils.GetIdxToF(idx);
        int x = GameUtils.GetIdxToX(idx);
        int y = GameUtils.GetIdxToY(idx);
        for (int i = -1; i <= 1; ++i)
        {
            if (IsStoneCard(f, y - 2, x + i))
            {
                destroy = true;

                CardManager mgr = GetCardMgr(f, y - 2, x + i);
                DestroyCard(mgr, CardState.CARD_DIE);

                CheckDestroyStoneCard(mgr);
                csDebug.w(">>>>>>>>>> Stone 1");
			}

            if (IsStoneCard(f, y + 2, x + i))
            {
                destroy = true;

                CardManager mgr = GetCardMgr(f, y + 2, x + i);
				DestroyCard(mgr, CardState.CARD_DIE);

                CheckDestroyStoneCard(mgr);
                csDebug.w(">>>>>>>>>> Stone 2");
            }
        }

        for (int i = -1; i <= 1; ++i)
        {
            if (IsStoneCard(f, y + i, x - 2))
            {
                destroy = true;

                CardManager mgr = GetCardMgr(f, y + i, x - 2);
                DestroyCard(mgr, CardState.CARD_DIE);

                CheckDestroyStoneCard(mgr);
				csDebug.w(">>>>>>>>>> Stone 3");
			}

            if (IsStoneCard(f, y + i, x + 2))
            {
                destroy = true;

                CardManager mgr = GetCardMgr(f, y + i, x + 2);
                DestroyCard(mgr, CardState.CARD_DIE);

                CheckDestroyStoneCard(mgr);
				csDebug.w(">>>>>>>>>> Stone 4");
			}
        }

        return destroy;
    }

    /// <summary>
    /// Thaws ice touching the removed card by one layer: double ice becomes single ice, and single
    /// ice becomes a normal card. The sound plays only if some card fully thawed.
    /// </summary>
    void CheckDestroyIceCard(CardManager cardMgr)
    {
        bool destroy = false;
        int idx = cardMgr.Idx;
        int f = GameUtils.GetIdxToF(idx);
        int x = GameUtils.GetIdxToX(idx);
        int y = GameUtils.GetIdxToY(idx);

        for (int i = -1; i <= 1; ++i)
        {
            if (IsIceCard(f, y - 2, x + i))
            {
                CardManager mgr = GetCardMgr(f, y - 2, x + i);
                if (mgr.IsIce2Card)
                {
                    mgr.CardType = CardType.CARD_ICE;
                    GameEffectManager.Instance.EffectBombIce(mgr.CurPosition);
				}
                else
                {
                    destroy = true;
					mgr.CardType = CardType.CARD_NORMAL;
                    GameEffectManager.Instance.EffectBombIce(mgr.CurPosition);
				}
			}

            if (IsIceCard(f, y + 2, x + i))
            {
                CardManager mgr = GetCardMgr(f, y + 2, x + i);
				if (mgr.IsIce2Card)
				{
					mgr.CardType = CardType.CARD_ICE;
					GameEffectManager.Instance.EffectBombIce(mgr.CurPosition);
				}
				else
				{
                    destroy = true;
                    mgr.CardType = CardType.CARD_NORMAL;
					GameEffectManager.Instance.EffectBombIce(mgr.CurPosition);
				}
			}
        }

        for (int i = -1; i <= 1; ++i)
        {
            if (IsIceCard(f, y + i, x - 2))
            {
				CardManager mgr = GetCardMgr(f, y + i, x - 2);
				if (mgr.IsIce2Card)
				{
					mgr.CardType = CardType.CARD_ICE;
					GameEffectManager.Instance.EffectBombIce(mgr.CurPosition);
				}
				else
				{
					destroy = true;
					mgr.CardType = CardType.CARD_NORMAL;
					GameEffectManager.Instance.EffectBombIce(mgr.CurPosition);
				}
			}

            if (IsIceCard(f, y + i, x + 2))
            {
				CardManager mgr = GetCardMgr(f, y + i, x + 2);
				if (mgr.IsIce2Card)
				{
					mgr.CardType = CardType.CARD_ICE;
					GameEffectManager.Instance.EffectBombIce(mgr.CurPosition);
				}
				else
				{
					destroy = true;
					mgr.CardType = CardType.CARD_NORMAL;
					GameEffectManager.Instance.EffectBombIce(mgr.CurPosition);
				}
			}
        }

		if (destroy) { SoundManager.Instance.PlayEffect(SoundEType.PS_EFFECT_72); }
    }

    bool IsIceCard(int f, int y, int x)
    {
        CardManager cardMgr = GetCardMgr(f, y, x);
        if (IsLiveCard(cardMgr))
        {
            if (cardMgr.IsIceCard || cardMgr.IsIce2Card) { return true; }
        }
        return false;
    }

    /// <summary>
    /// Removes every remaining live card from the highest index down, one per frame. The last
    /// removal drops totalCardCnt to 0 and starts CheckClearGame; the final rescan then finds the
    /// board already clearing.
    /// </summary>
    IEnumerator DestroyAllCard()
    {
		int idx = MAX_MAP_TOTAL_ARRAY_CNT - 1;
		while (idx >= 0)
		{
			CardManager cardMgr = GetIdxCardManager(idx);
			if (IsLiveCard(cardMgr))
			{
                DestroyCard(cardMgr, CardState.CARD_DIE);
                yield return null;
            }
			--idx;
        }
        ClearSelectInfo(true);
	}

    bool IsWoodCard(int f, int y, int x)
    {
        CardManager cardMgr = GetCardMgr(f, y, x);
        if (IsLiveCard(cardMgr))
        {
            if (cardMgr.IsWoodCard) { return true; }
        }
        return false;
    }

    /// <summary>
    /// True for a wood card marked CARD_DESTROY but not yet finished.
    /// </summary>
    bool IsWoodCardDestroy(int f, int y, int x)
    {
        CardManager cardMgr = GetCardMgr(f, y, x);
        if (cardMgr != null)
        {
			if (cardMgr.IsWoodCard && cardMgr.CardState == CardState.CARD_DESTROY) { return true; }
        }
        return false;
    }

    /// <summary>
    /// A card is covered when any live card on a higher floor sits within one cell of it in row and
    /// column. Example: a card at floor 0, row 4, column 4 is covered by one at floor 1, row 5,
    /// column 3. Top-floor cards are always uncovered.
    /// </summary>
    bool IsTopEmptyCard(CardManager cardMgr)
    {
        int idx = cardMgr.Idx;
        int f = GameUtils.GetIdxToF(idx);
        int x = GameUtils.GetIdxToX(idx);
        int y = GameUtils.GetIdxToY(idx);
        if(f < MAP_FLOOR - 1)
        {
            for(int i = f + 1; i < MAP_FLOOR; ++i)
            {
                if (IsLiveCard(GetCardMgr(i, y - 1, x - 1)) ||
                    IsLiveCard(GetCardMgr(i, y - 1, x + 0)) ||
                    IsLiveCard(GetCardMgr(i, y - 1, x + 1)) ||
                    IsLiveCard(GetCardMgr(i, y + 0, x - 1)) ||
                    IsLiveCard(GetCardMgr(i, y + 0, x + 0)) ||
                    IsLiveCard(GetCardMgr(i, y + 0, x + 1)) ||
                    IsLiveCard(GetCardMgr(i, y + 1, x - 1)) ||
                    IsLiveCard(GetCardMgr(i, y + 1, x + 0)) ||
                    IsLiveCard(GetCardMgr(i, y + 1, x + 1)))
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Counts sides with a live card two columns away on the same floor, within one row: 0 for
    /// none, 1 for one side, 2 for both, and 2 blocks picking.
    /// </summary>
    int IsSideCardCnt(CardManager cardMgr)
    {
        bool isLeft = false;
        bool isRight = false;
        int idx = cardMgr.Idx;
        int f = GameUtils.GetIdxToF(idx);
        int x = GameUtils.GetIdxToX(idx);
        int y = GameUtils.GetIdxToY(idx);

		for (int i = y - 1; i <= y + 1; ++i)
		{
			if (IsLiveCard(GetCardMgr(f, i, x - 2))) { isLeft = true; }
			if (IsLiveCard(GetCardMgr(f, i, x + 2))) { isRight = true; }
		}

        // 양쪽에 카드가 붙어 있는 경우
        if (isLeft && isRight) { return 2; }
		else if (isLeft || isRight) { return 1; }
        return 0;
    }

    /// <summary>
    /// Only CARD_GAME and CARD_NONE count as on the board; CARD_DESTROY and CARD_DIE cards are
    /// gone.
    /// </summary>
    bool IsLiveCard(CardManager cardMgr)
    {
        if (cardMgr == null) { return false; }

        if (cardMgr.CardState == CardState.CARD_GAME || cardMgr.CardState == CardState.CARD_NONE)
        {
			return true;
        }
		return false;
	}

    /// <summary>
    /// Live cards that are not wood, ice, bundle or block cards can be picked.
    /// </summary>
    bool IsTouchCard(CardManager cardMgr)
    {
        if (IsLiveCard(cardMgr) == false)
        {
            return false;
		}

        if (cardMgr.IsWoodCard || cardMgr.IsIceCard || cardMgr.IsIce2Card || 
            cardMgr.IsBundleBronzeCard || cardMgr.IsBundleSilverCard || cardMgr.IsBundleGoldCard || cardMgr.IsBlockCard)
        {
            return false;
        }
        return true;
    }

	bool IsSortingCard(CardManager cardMgr)
	{
		if (IsLiveCard(cardMgr) == false)
		{
			return false;
		}

		if (cardMgr.IsSortCard)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Makes pairs easier to find. It picks two different free cards A and B and looks for a
	/// covered or locked card C with A's face, then swaps B and C so A's twin becomes free. It
	/// makes 10 attempts, or 5 in timer mode, and an attempt without such a C changes nothing.
	/// </summary>
	private void EasyCardSorting()
    {
		int randSortCount;

		randSortCount = 10;
		if (GameDataManager.Instance.IsTimerMode)
		{
			randSortCount = 5;
		}

		List<int> sortCardIdx = new List<int>();
		List<int> dupCardIdx = new List<int>();

        // 현재 활성화 되어 있는 카드만 분류 하여 관리 합니다.
        int max = MAX_MAP_TOTAL_ARRAY_CNT;
        for (int index1 = 0; index1 < max; ++index1)
        {
            CardManager cardMgr1 = GetIdxCardManager(index1);
            if (IsSortingCard(cardMgr1) && !cardMgr1.IsGoldMode)
            {
                if (IsTopEmptyCard(cardMgr1) && IsSideCardCnt(cardMgr1) < 2 && IsTouchCard(cardMgr1))
                {
                    sortCardIdx.Add(index1);
                }
				else
                {
                    dupCardIdx.Add(index1);
                }
			}
        }

        int cnt = sortCardIdx.Count;

		if (cnt > 1)
        {
			for (int i = 0; i < randSortCount; ++i)
            {
				int rand1 = csRandom.getRandom(cnt);
				int rand2 = csRandom.getRandom(cnt);

				// On a clash the second pick moves to the next slot. Example: with 4 free cards
				// and both picks 3, the second becomes 0.
				if (rand1 == rand2)
                {
					rand2 = (rand2 + 1) % cnt;
                }

                if (rand1 != rand2)
                {
					CardManager cardMgr1 = GetIdxCardManager(sortCardIdx[rand1]);
					CardManager cardMgr2 = GetIdxCardManager(sortCardIdx[rand2]);

                    for (int j = 0; j < dupCardIdx.Count; ++j)
                    {
						CardManager cardMgr3 = GetIdxCardManager(dupCardIdx[j]);

                        if (cardMgr1.CardNum == cardMgr3.CardNum && IsSortingCard(cardMgr3) && !cardMgr3.IsGoldMode)
                        {
							ChangeCard(cardMgr2, cardMgr3);
							break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Scatters faces over the live sort cards: each position swaps with a random one, then ten
    /// extra random swaps follow. Because ChangeCard keeps most types with the cell, only faces,
    /// gold and gem marks move.
    /// </summary>
    private void CardSorting()
    {

		// 현재 활성화 되어 있는 카드만 분류 하여 관리 합니다.
		InitSortCardIdx();
        int max = sortCardIdxs.Count;

        if (max > 0)
        {
			for (int index1 = 0; index1 < max; ++index1)
            {
                int idx1 = index1;
                int idx2 = csRandom.getRandom(max);
                if (idx1 != idx2)
                {
                    CardManager cardMgr1 = GetIdxCardManager(sortCardIdxs[idx1]);
                    CardManager cardMgr2 = GetIdxCardManager(sortCardIdxs[idx2]);

                    ChangeCard(cardMgr1, cardMgr2);
				}
            }

            for(int index1 = 0; index1 < 10; index1++)
            {
				int idx1 = csRandom.getRandom(max);
				int idx2 = csRandom.getRandom(max);
				if (idx1 != idx2)
				{
					CardManager cardMgr1 = GetIdxCardManager(sortCardIdxs[idx1]);
					CardManager cardMgr2 = GetIdxCardManager(sortCardIdxs[idx2]);
					ChangeCard(cardMgr1, cardMgr2);
				}
			}
        }
    }

    /// <summary>
    /// Returns null for any coordinate outside the grid, so neighbour checks near edges need no
    /// bounds tests.
    /// </summary>
    CardManager GetCardMgr(int f, int y, int x)
    {
        if (f < 0 || f >= MAP_FLOOR) { return null; }
        if (y < 0 || y >= MAP_HEIGHT) { return null; }
        if (x < 0 || x >= MAP_WIDTH) { return null; }

        return cardMgrs[f, y, x];
    }

    /// <summary>
    /// Fires a missile from a random free, non-gold normal card, which then removes itself with a
    /// matching partner. cardMgr1 and cardMgr2 set where the missiles fly from. With no such card,
    /// nothing happens.
    /// </summary>
    public void DestroyIceBar(CardManager cardMgr1, CardManager cardMgr2)
    {
        List<int> randIdx = new List<int>();
        for (int i = 0; i < MAX_MAP_TOTAL_ARRAY_CNT; ++i)
        {
            CardManager cardMgr = GetIdxCardManager(i);
			if (IsTouchCard(cardMgr))
			{
				if (cardMgr.IsNormalCard && !cardMgr.IsGoldMode)
				{
					randIdx.Add(i);
				}
            }
        }

        if (randIdx.Count > 0)
        {
            int rand = csRandom.getRandom(randIdx.Count);
            CardManager cardMgr = GetIdxCardManager(randIdx[rand]);
            DestroyMissile(cardMgr, cardMgr1, cardMgr2);
        }
    }

    /// <summary>
    /// Must run before GetSpriteCard; until then every lookup returns null.
    /// </summary>
    public void LoadSpriteCards()
    {
        cards = Resources.LoadAll<Sprite>("_Sprites/Cards");
    }

    /// <summary>
    /// Linear search by exact sprite name; a missing name returns null.
    /// </summary>
    public Sprite GetSpriteCard(string name)
    {
        if (cards != null)
        {
            foreach (Sprite mySprite in cards)
            {
                if (mySprite.name.Equals(name)) { return mySprite; }
            }
        }
        return null;
    }
}
