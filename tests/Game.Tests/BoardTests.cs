/*
 * Plays stages of the Game scene end to end by sending text commands to Play.Command: waits,
 * clicks on named buttons, taps at screen points and key presses. It then checks the screen dump
 * from Play.Show and the game's own objects. Enter walks from the title into a stage, and Cards
 * parses the dump into cards keyed by object name, with the point to tap each one. Name turns a
 * board index from the hint list into such a name, so a test can start from a pair the game itself
 * reports free. Tests also write straight into CardManager, ComboManager and
 * GameDataManager.Instance to force faces, gold mode, combos, stock or time before tapping. Every
 * test begins with Enter, and the helpers read the screen again on each call because taps remove
 * cards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Playing a stage (Game scene): board, touch, matching, items, score, timer, effects, results.</summary>
	public class BoardTests
	{
		/// <summary>
		/// One parsed card line. Flags is the rest of the line, trimmed: "selected", "face-down",
		/// "gold", "hint" or empty, as the tests read it.
		/// </summary>
		record Card(string Name, string Type, int Num, int X, int Y, string Flags);

		/// <summary>From the title into stage index stage by the start popup, as the Player does; the mission popup is up.</summary>
		static string Enter(int stage, string platform = null, bool waitMission = true)
		{
			Play.Start(platform: platform);
			// "StartGame " plus the stage index picks the stage. Each wait lets the screens that
			// follow open before the next click is sent.
			foreach (string line in new[] { "wait 6", "click BtnStartGame", "wait 2", "click StartGame " + stage, "wait 1", "click OnClickBtnOk", "click OnClickBtnStart", "wait 3" })
			{
				Play.Command(line);
			}
			// Three more seconds pass by default, so the mission popup has gone when a test starts
			// tapping. waitMission false returns while it is still up, which
			// TheMissionPopupShowsThenTheBoardPlays checks.
			if (waitMission) Play.Command("wait 3");
			return Play.Show();
		}

		static Dictionary<string, Card> Cards(string screen = null)
		{
			// The groups are name, type, face number, x, y and the trailing flags, and the gem
			// word is matched but dropped. For example, "card Card_1_104 CARD_NORMAL num 12 gem
			// NONE at 400 300 selected" gives Card("Card_1_104", "CARD_NORMAL", 12, 400, 300,
			// "selected"). A removed card has no line, so ContainsKey tells whether a card is
			// still on the board. A repeated name makes ToDictionary throw.
			return Regex.Matches(screen ?? Play.Show(), @"card (\S+) (\S+) num (\d+) gem \S+ at (\d+) (\d+)(.*)")
				.ToDictionary(m => m.Groups[1].Value, m => new Card(m.Groups[1].Value, m.Groups[2].Value, int.Parse(m.Groups[3].Value), int.Parse(m.Groups[4].Value), int.Parse(m.Groups[5].Value), m.Groups[6].Value.Trim()));
		}

		static void Tap(params string[] names)
		{
			foreach (string name in names)
			{
				// The screen is read again for each name, so a later tap uses the board as the
				// earlier taps left it. A name that is no longer shown throws
				// KeyNotFoundException.
				Card card = Cards()[name];
				Play.Command($"tap {card.X} {card.Y}");
			}
		}

		static string Wait(float seconds)
		{
			// Advances the game by the given seconds of game time before taking the dump; the
			// timer tests rely on this.
			StandIn.Run(seconds);
			return Play.Show();
		}

		/// <summary>
		/// With N as MAX_MAP_FLOOR_ARRAY_CNT, the quotient is the layer and the remainder the cell,
		/// padded to three digits. Index N + 104 gives "Card_1_104", and index 44 gives
		/// "Card_0_044".
		/// </summary>
		static string Name(int idx) => $"Card_{idx / GameDefine.MAX_MAP_FLOOR_ARRAY_CNT}_{idx % GameDefine.MAX_MAP_FLOOR_ARRAY_CNT:D3}";

		/// <summary>
		/// Reaches the card's CardManager so a test can set CardNum, IsGoldMode or GemType
		/// directly. First throws if no scene object has that name.
		/// </summary>
		static CardManager CardOf(string name) => StandIn.SceneObjects().First(o => o.name == name).GetComponent<CardManager>();

		static GameBoardManager Board => Play.Find<GameBoardManager>();

		/// <summary>The free pairs the board itself has found (GameHintManager).</summary>
		static List<HintData> Hints()
		{
			// Reads the private "hints" list by reflection, so renaming that field breaks every
			// test that uses it. An entry with HintIdx2 of -1 is a lone card that goes by itself,
			// as the gold tests show.
			return (List<HintData>)typeof(GameHintManager).GetField("hints", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Play.Find<GameHintManager>());
		}

		/// <summary>Gilds the board part in play and takes it card by card from the top (a gold card goes with one tap).</summary>
		static void ClearByGold()
		{
			// Only the cards shown now are gilded; cards that appear later keep their own state.
			foreach (Card card in Cards().Values) CardOf(card.Name).IsGoldMode = true;
			// There are at most 40 taps, so a tap that removes nothing cannot loop forever. The
			// loop stops early once a popup locks touch or the board shows no cards.
			for (int i = 0; i < 40 && !PopupManager.Instance.IsTouchLock && Cards().Count > 0; i++)
			{
				// Names sort descending, so layer 1 comes before layer 0 and higher cells come
				// first. Card_1_104 is thus tapped before Card_0_104, which lies under it.
				Card top = Cards().Values.OrderByDescending(c => c.Name).First();
				Play.Command($"tap {top.X} {top.Y}");
			}
		}

		static string Capture(Action action)
		{
			TextWriter old = Console.Out;
			StringWriter log = new StringWriter();
			// Console.Out is replaced for the whole process and put back in finally, even if the
			// action throws. The Synchronized wrapper keeps writes from several threads from
			// interleaving.
			Console.SetOut(TextWriter.Synchronized(log));
			try { action(); }
			finally { Console.SetOut(old); }
			return log.ToString();
		}

		// ---- jobs ----

		[Theory]
		[InlineData(null)]
		[InlineData("Android")]
		public void TheMissionPopupShowsThenTheBoardPlays(string platform)
		{
			string screen = Enter(0, platform, false);
			Assert.Contains("scene: Game", screen);
			Assert.Contains("popup: GameMissionPopup", screen);
			// Stage 0 opens with 24 cards, and the remain counter matches the parsed list.
			Assert.Contains("labelRemainCardCnt: x 24", screen);
			Assert.Equal(24, Cards(screen).Count);
			screen = Wait(3f);
			Assert.DoesNotContain("GameMissionPopup", screen);
			HintData hint = Hints()[0];
			Tap(Name(hint.HintIdx1));
			// EndsWith lets other flags stand before "selected".
			Assert.EndsWith("selected", Cards()[Name(hint.HintIdx1)].Flags);
		}

		[Fact]
		public void AFreePairGoesScoresAndCountsTheCombo()
		{
			Enter(0);
			HintData hint = Hints()[0];
			Tap(Name(hint.HintIdx1), Name(hint.HintIdx2));
			string screen = Play.Show();
			Assert.False(Cards(screen).ContainsKey(Name(hint.HintIdx1)) || Cards(screen).ContainsKey(Name(hint.HintIdx2)));
			// One free pair takes the count from 24 to 22 and gives 200 points with a combo of 1.
			Assert.Contains("labelRemainCardCnt: x 22", screen);
			Assert.Contains("labelScore: 200", screen);
			Assert.Contains("labelComboCount: 1", screen);
			// The card box count is read only after two seconds of game time.
			Assert.Contains("CardBoxManager/textCount: 1", Wait(2f));
		}

		[Theory]
		[InlineData("Card_1_104", true, false)]
		[InlineData("Card_0_044", false, true)]
		[InlineData("Card_0_104", false, false)]
		public void OnlyAnUncoveredCardWithAFreeSidePicks(string name, bool picks, bool shakes)
		{
			Enter(0);
			Card card = Cards()[name];
			// Card_0_104 lies under Card_1_104: tapped at its own free corner.
			Play.Command(name == "Card_0_104" ? $"tap {card.X + 22} {card.Y - 28}" : $"tap {card.X} {card.Y}");
			// Card_1_104 on the upper layer picks. Card_0_044 is refused with a shake, and
			// Card_0_104, covered by Card_1_104, is refused without one.
			Assert.Equal(picks, Cards()[name].Flags == "selected");
			Assert.Equal(shakes, CardOf(name).GetComponent<Animator>().lastPlayed == "aniCardShake");
		}

		[Fact]
		public void AGoldCardGoesWithOneTap()
		{
			Enter(0);
			Play.Command("click BtnItemGold");
			// Only a gold card the hint list shows alone (HintIdx2 of -1) is chosen, so a single
			// tap must take it.
			Card gold = Cards().Values.First(c => c.Flags.StartsWith("gold") && Hints().Any(h => h.HintIdx1 == CardOf(c.Name).Idx && h.HintIdx2 == -1));
			Play.Command($"tap {gold.X} {gold.Y}");
			string screen = Play.Show();
			Assert.False(Cards(screen).ContainsKey(gold.Name));
			// One card goes, 24 to 23, and the gold item's counter then reads 1.
			Assert.Contains("labelRemainCardCnt: x 23", screen);
			Assert.Contains("labelScore: 200", screen);
			Assert.Contains("gameItem3/textCount: 1", screen);
		}

		[Theory]
		[InlineData("Card_0_000 Card_0_010", "Card_0_000 Card_0_010 Card_0_004 Card_0_006", 4)]
		[InlineData("Card_0_120 Card_0_124", "Card_0_120 Card_0_124 Card_0_126", 3)]
		[InlineData("Card_0_067 Card_0_070", "Card_0_067 Card_0_070", 2)]
		[InlineData("Card_0_070 Card_0_067", "", 0)]
		[InlineData("Card_0_124 Card_0_120", "", 0)]
		[InlineData("Card_0_014 Card_0_017", "Card_0_014 Card_0_017", 4)]
		[InlineData("Card_0_060 Card_0_063", "Card_0_060 Card_0_063", 6)]
		public void SpecialCardsPairAsTheirCodeSays(string taps, string gone, int removed)
		{
			// In each row the taps are made in the given order. Reversing a pair (070 then 067,
			// 124 then 120) removes nothing, and in the last two rows more cards go than the two
			// named.
			Enter(1);
			int before = Cards().Count;
			Tap(taps.Split(' '));
			Dictionary<string, Card> cards = Cards(Wait(1.5f));
			foreach (string name in gone.Split(' ', StringSplitOptions.RemoveEmptyEntries)) Assert.False(cards.ContainsKey(name), name);
			// A missile that hits the card beside the wood burns the two wood cards too.
			int wood = cards.ContainsKey("Card_0_182") ? 0 : 2;
			// For example, with B cards before, removed 4 and Card_0_182 still present, B - 4
			// cards remain. If Card_0_182 was hit, the two wood cards make it B - 6.
			Assert.Equal(before - removed - wood, cards.Count);
		}

		[Fact]
		public void HammerCardsArmTheHammerAndWoodBurnsAlong()
		{
			Enter(1);
			Tap("Card_0_074", "Card_0_077");
			StandIn.Run(0.1f);
			// The hammer cards arm the hammer for free: stock stays at 5.
			Assert.True(Board.gameItem1.ItemPressed);
			Assert.Equal(5, GameDataManager.Instance.GetItemCnt(ItemType.Hammer));
			Tap("Card_0_180");
			Dictionary<string, Card> cards = Cards(Wait(1.5f));
			Assert.False(cards.ContainsKey("Card_0_180"));
			Assert.False(cards.ContainsKey("Card_0_182") || cards.ContainsKey("Card_0_184"), "wood two cells away burns, and the wood beside it");
			// One hammer tap takes Card_0_180 and both wood cards, then disarms the hammer.
			Assert.False(Board.gameItem1.ItemPressed);
		}

		[Fact]
		public void IceLosesALayerWhenACardBesideItGoes()
		{
			Enter(1);
			// The faces 998 and 999 are given only to these four cards, so each pair matches only
			// itself whatever its place.
			CardOf("Card_0_240").CardNum = CardOf("Card_0_137").CardNum = 998;
			CardOf("Card_0_244").CardNum = CardOf("Card_0_197").CardNum = 999;
			Tap("Card_0_240", "Card_0_137");
			// One neighbour gone leaves Card_0_242 as ice, and the second neighbour turns it
			// normal, so this ice takes two removals.
			Assert.Equal("CARD_ICE", Cards()["Card_0_242"].Type);
			Tap("Card_0_244", "Card_0_197");
			Assert.Equal("CARD_NORMAL", Cards()["Card_0_242"].Type);
		}

		[Fact]
		public void TornadoPairReshufflesTheFaces()
		{
			Enter(1);
			List<int> before = Cards().Values.Where(c => CardOf(c.Name).IsSortCard).OrderBy(c => c.Name).Select(c => c.Num).ToList();
			Tap("Card_0_130", "Card_0_133");
			List<int> after = Cards(Wait(0.5f)).Values.Where(c => CardOf(c.Name).IsSortCard).OrderBy(c => c.Name).Select(c => c.Num).ToList();
			// The same faces must come back (equal multisets) but in a different order by name.
			Assert.Equal(before.OrderBy(n => n), after.OrderBy(n => n));
			Assert.NotEqual(before, after);
		}

		[Fact]
		public void AQuestionCardFlipsOnTouchAndBackAfterRelease()
		{
			Enter(1);
			Assert.Equal("face-down", Cards()["Card_0_248"].Flags);
			Tap("Card_0_248");
			Assert.Equal("selected", Cards(Wait(0.5f))["Card_0_248"].Flags);
			// A tap away from the card releases it; it shows face up unselected, then turns face
			// down again after 2.5 s more.
			Play.Command("tap 700 60");
			Assert.Equal("", Cards(Wait(0.5f))["Card_0_248"].Flags);
			Assert.Equal("face-down", Cards(Wait(2.5f))["Card_0_248"].Flags);
		}

		[Fact]
		public void AnyTwoSeasonCardsPair()
		{
			Enter(1);
			CardOf("Card_0_137").CardNum = GameDefine.SESSION_CARD_IDX;
			// SESSION_CARD_IDX and the value two above it are different faces, yet they still
			// pair.
			CardOf("Card_0_197").CardNum = GameDefine.SESSION_CARD_IDX + 2;
			Tap("Card_0_137", "Card_0_197");
			Assert.False(Cards().ContainsKey("Card_0_137") || Cards().ContainsKey("Card_0_197"));
		}

		[Fact]
		public void TheLastDiamondPairClearsTheDiamondStage()
		{
			Enter(1);
			// On this stage the remain counter shows 2, for the diamond pair Card_0_301 and
			// Card_0_317, not the number of cards.
			Assert.Contains("labelRemainCardCnt: x 2", Play.Show());
			GameDataManager.Instance.AddItem(ItemType.Hammer, 2);
			foreach (string top in new[] { "Card_1_301", "Card_1_317" })
			{
				// The upper cards over the diamonds are smashed with hammers first, which is why
				// two extra hammers are added; a cover that is already gone is skipped.
				if (!Cards().ContainsKey(top)) continue;
				Play.Command("click BtnItemBomb");
				Tap(top);
				StandIn.Run(1.5f);
			}
			Tap("Card_0_301", "Card_0_317");
			Assert.Contains("labelRemainCardCnt: x 0", Play.Show());
			string screen = Wait(6f);
			Assert.Empty(Cards(screen));
			Assert.Contains("popup: GameClearPopup", screen);
		}

		[Theory]
		[InlineData("BtnItemBomb", ItemType.Hammer, "gameItem1")]
		[InlineData("BtnItemSort", ItemType.Tornado, "gameItem2")]
		[InlineData("BtnItemGold", ItemType.Finger, "gameItem3")]
		[InlineData("BtnItemWing", ItemType.Hint, "gameItem4")]
		public void ItemsUseStockAndOpenTheShopWhenEmpty(string button, ItemType type, string label)
		{
			Enter(0);
			int stock = GameDataManager.Instance.GetItemCnt(type);
			// Play.Run sends the click and runs half a second before the dump is taken.
			Assert.Contains($"{label}/textCount: {stock - 1}", Play.Run("click " + button, 0.5f));
			Assert.Equal(stock - 1, GameDataManager.Instance.GetItemCnt(type));
			// Only the hammer stays armed after its click; the other items act at once.
			Assert.Equal(type == ItemType.Hammer, Board.gameItem1.ItemPressed);
			// Disarms the hammer, so the next click after emptying stock opens the shop instead of
			// disarming.
			if (type == ItemType.Hammer) Play.Command("click BtnItemBomb");
			// Spends whatever stock is left, bringing it to 0.
			GameDataManager.Instance.UseItem(type, GameDataManager.Instance.GetItemCnt(type));
			Play.Command("click " + button);
			Assert.Contains("popup: GameItemShopPopup", Play.Show());
		}

		[Fact]
		public void HintAndHammerItemsTakeAPair()
		{
			Enter(0);
			Play.Command("click BtnItemWing");
			List<Card> hinted = Cards().Values.Where(c => c.Flags == "hint").ToList();
			Assert.Equal(2, hinted.Count);
			Assert.Equal(hinted[0].Num, hinted[1].Num);
			Tap(hinted[0].Name);
			// Tapping one hinted card takes both: 24 becomes 22.
			Assert.Equal(22, Cards().Count);
			Play.Command("click BtnItemBomb");
			Card target = Cards().Values.OrderByDescending(c => c.Name).First();
			Tap(target.Name);
			Dictionary<string, Card> cards = Cards(Wait(1f));
			// The hammer also takes a pair, the target and another card, so 22 becomes 20.
			Assert.Equal(20, cards.Count);
			Assert.DoesNotContain(target.Name, cards.Keys);
		}

		[Fact]
		public void TheHintItemMarksAPairWhenALoneGoldCardComesFirst()
		{
			Enter(0);
			CardOf("Card_0_042").IsGoldMode = true;
			// Arming and disarming the hammer finds the hints again.
			Play.Command("click BtnItemBomb");
			Play.Command("click BtnItemBomb");
			// The lone gold card now heads the hint list, yet the hint item still marks two cards
			// with one face.
			Assert.Equal(-1, Hints()[0].HintIdx2);
			Play.Command("click BtnItemWing");
			List<Card> hinted = Cards().Values.Where(c => c.Flags == "hint").ToList();
			Assert.Equal(2, hinted.Count);
			Assert.Equal(hinted[0].Num, hinted[1].Num);
		}

		[Fact]
		public void AFreeHammerAfterABoughtOneIsNotRefunded()
		{
			Enter(1);
			Play.Command("click BtnItemBomb");
			Tap("Card_0_197");
			StandIn.Run(1.5f);
			Tap("Card_0_074", "Card_0_077");
			StandIn.Run(0.1f);
			Assert.True(Board.gameItem1.ItemPressed);
			Play.Command("click BtnItemBomb");
			// A bought hammer cut stock from 5 to 4. Disarming the free one armed by the hammer
			// cards gives nothing back, so stock stays at 4.
			Assert.Contains("gameItem1/textCount: 4", Play.Show());
			Assert.Equal(4, GameDataManager.Instance.GetItemCnt(ItemType.Hammer));
		}

		[Fact]
		public void UndoFromTheCardBoxTakesBackTheLastPair()
		{
			Enter(0);
			HintData hint = Hints()[0];
			Tap(Name(hint.HintIdx1), Name(hint.HintIdx2));
			// Two seconds let the pair reach the box before the undo.
			StandIn.Run(2f);
			Play.Command("click OnClickBtnRestore");
			string screen = Play.Show();
			// The undo brings back the card count, score, remain counter and box count.
			Assert.Equal(24, Cards(screen).Count);
			Assert.Contains("labelScore: 0", screen);
			Assert.Contains("labelRemainCardCnt: x 24", screen);
			Assert.Contains("CardBoxManager/textCount: 0", screen);
		}

		[Fact]
		public void UndoAfterAQuestionCardPairTakesBackThatPair()
		{
			Enter(1);
			CardOf("Card_0_188").CardNum = CardOf("Card_0_192").CardNum = 998;
			CardOf("Card_0_251").CardNum = CardOf("Card_0_257").CardNum = 999;
			Tap("Card_0_188", "Card_0_192");
			StandIn.Run(2f);
			// The question cards are tapped one at a time, 1.5 s apart, so each is picked on its
			// own.
			Tap("Card_0_251");
			StandIn.Run(1.5f);
			Tap("Card_0_257");
			Assert.Contains("CardBoxManager/textCount: 2", Wait(2f));
			Play.Command("click OnClickBtnRestore");
			Dictionary<string, Card> cards = Cards(Wait(4f));
			// Only the last pair returns, with Card_0_251 face down again; the first pair stays
			// gone.
			Assert.Equal("face-down", cards["Card_0_251"].Flags);
			Assert.True(cards.ContainsKey("Card_0_257"));
			Assert.False(cards.ContainsKey("Card_0_188") || cards.ContainsKey("Card_0_192"));
		}

		[Fact]
		public void APresentCardFliesToTheBoxAndComesBackWithoutIt()
		{
			Enter(0);
			Assert.Contains("gem PRESENT", Play.Show());
			Assert.False(Play.Find<CardBoxManager>().objPresent.activeSelf);
			// The present gem is given to an upper card, which the hammer can take straight away.
			CardOf("Card_1_104").GemType = GemType.PRESENT;
			Play.Command("click BtnItemBomb");
			Tap("Card_1_104");
			StandIn.Run(3f);
			Assert.True(Play.Find<CardBoxManager>().objPresent.activeSelf);
			Play.Command("click OnClickBtnRestore");
			Assert.Contains("card Card_1_104 CARD_NORMAL", Play.Show());
			// The card comes back without its gem, while the present stays in the box.
			Assert.Equal(GemType.NONE, CardOf("Card_1_104").GemType);
		}

		[Fact]
		public void StarsFillByScore()
		{
			Enter(0);
			// These are the star thresholds for stage 0.
			Assert.Equal(new[] { 1920f, 3840f, 5760f }, Enumerable.Range(0, 3).Select(GameDataManager.Instance.GetStarScore));
			Board.AddScore(2880);
			// 2880 fills the first star, the second by (2880 - 1920) / (3840 - 1920) = 0.5, and
			// not the third. A combo of 0 leaves the points unchanged, as
			// ScoreIsMultipliedByTheCombo shows.
			Assert.Equal(new[] { 1f, 0.5f, 0f }, Board.stars.Select(s => s.fillAmount));
			// Only a star filled completely plays its animation.
			Assert.True(Board.starObjs[0].GetComponent<Animation>().isPlaying);
			Assert.False(Board.starObjs[1].GetComponent<Animation>().isPlaying);
		}

		[Fact]
		public void TheTimerCountsDownToTheLastChanceTimePopup()
		{
			string screen = Enter(3);
			// Stage 3 starts with between 50 and 59 seconds on its timer.
			Assert.Matches("CardBoxManager/textTimer: 5[0-9]", screen);
			screen = Wait(60f);
			Assert.Contains("popup: GameLastChanceTimePopup", screen);
			Assert.Contains("CardBoxManager/textTimer: 0", screen);
			Play.Command("click OnClickBtnUseTime15");
			// The line end in the pattern makes the timer exactly two digits, 10 to 14, once 15 s
			// are added and 3 s have passed.
			Assert.Matches("CardBoxManager/textTimer: 1[0-4]\n", Wait(3f));
			// 7 diamonds are left. TheLastChanceButtonsWork sees 10 when no diamonds are spent, so
			// this purchase cost 3.
			Assert.Equal(7, GameDataManager.Instance.DiaCount);
			Play.Command("wait 15");
			Play.Command("click OnClickBtnExit");
			Assert.Contains("popup: GameResultFailPopup", Play.Show());
		}

		[Fact]
		public void ABatBlocksTapsUntilClicked()
		{
			Enter(3);
			string screen = Wait(8f);
			Assert.Contains("bat at", screen);
			HintData hint = Hints()[0];
			BatManager bat = Play.Find<BatManager>();
			// Moving the bat over the hinted card makes it catch the next tap.
			bat.transform.position = CardOf(Name(hint.HintIdx1)).transform.position;
			Tap(Name(hint.HintIdx1));
			Assert.Equal("", Cards()[Name(hint.HintIdx1)].Flags);
			Play.Command("click OnClickBat");
			Assert.DoesNotContain("bat at", Play.Show());
			Tap(Name(hint.HintIdx1));
			Assert.Equal("selected", Cards()[Name(hint.HintIdx1)].Flags);
		}

		[Fact]
		public void TheSecondPartFollowsTheFirst()
		{
			string screen = Enter(2);
			Assert.Contains("labelRemainCardCnt: x 20", screen);
			ClearByGold();
			screen = Wait(2f);
			// Clearing the 20 cards of the first part loads a second part of 17 with one gold
			// card, and CurGameCnt reaches 2.
			Assert.Contains("labelRemainCardCnt: x 17", screen);
			Assert.Equal(17, Cards(screen).Count);
			Assert.Single(Cards(screen).Values, c => c.Flags == "gold");
			Assert.Equal(2, GameDataManager.Instance.GameMapInfo.CurGameCnt);
		}

		/// <summary>Gives every card its own face, then shuffles (the tornado item): no pair is left.</summary>
		static string Stuck()
		{
			// Each card gets its own face from 500 upward, so after the shuffle no two faces
			// match.
			int num = 500;
			foreach (Card card in Cards().Values) CardOf(card.Name).CardNum = num++;
			Play.Command("click BtnItemSort");
			return Wait(1f);
		}

		[Theory]
		[InlineData(0, "GameCrashPopup")]
		[InlineData(3, "GameLastChanceHammerPopup")]
		public void NoMovesLeftOffersTheLastChanceAndLeavingFails(int stage, string popup)
		{
			Enter(stage);
			string screen = Stuck();
			Assert.Contains("popup: " + popup, screen);
			// The hint counter at 0 shows that the board has no free pair.
			Assert.Contains("labelHintCardCnt: x 0", screen);
			Play.Command("click OnClickBtnExit");
			screen = Play.Show();
			Assert.DoesNotContain(popup, screen);
			Assert.Contains("popup: GameResultFailPopup", screen);
			Play.Command("click OnClickBtnReStart");
			Assert.Contains("popup: GameStartPopup", Wait(2f));
		}

		[Theory]
		[InlineData(0, "OnClickBtnUseItem", 5, 5, 22)]
		[InlineData(0, "OnClickBtnRollBack", 10, 5, 24)]
		[InlineData(3, "OnClickBtnUseItem", 10, 4, 18)]
		public void TheLastChanceButtonsWork(int stage, string button, int gems, int hammers, int cards)
		{
			Enter(stage);
			HintData hint = Hints()[0];
			// One pair is taken first, so the rollback case has something to give back.
			Tap(Name(hint.HintIdx1), Name(hint.HintIdx2));
			StandIn.Run(2f);
			Stuck();
			string log = Capture(() => { Play.Command("click " + button); StandIn.Run(1f); });
			string screen = Play.Show();
			Assert.DoesNotContain("popup: Game", screen);
			// On stage 0, the item button spends 5 of 10 diamonds for a free hammer and leaves the
			// 22 cards. The rollback spends nothing and brings the pair back, giving 24. On stage
			// 3 the item button takes a hammer from stock (5 to 4) instead of diamonds.
			Assert.Equal(gems, GameDataManager.Instance.DiaCount);
			Assert.Equal(hammers, GameDataManager.Instance.GetItemCnt(ItemType.Hammer));
			Assert.Equal(button == "OnClickBtnUseItem", Board.gameItem1.ItemPressed);
			// The captured console log shows the diamond spend only when diamonds were paid.
			Assert.Equal(gems == 5, log.Contains("/1/gem/use"));
			Assert.Equal(cards, Cards(screen).Count);
		}

		[Theory]
		[InlineData(null, "click BtnPause")]
		[InlineData("Android", "key Escape")]
		public void PauseOpensAndResumes(string platform, string command)
		{
			Enter(0, platform);
			Play.Command(command);
			Assert.Contains("popup: GamePausePopup", Play.Show());
			// On Android, Escape both opens and closes the pause popup.
			Play.Command(platform == null ? "click OnClickBtnResume" : "key Escape");
			Assert.DoesNotContain("GamePausePopup", Play.Show());
			Assert.Contains("scene: Game", Play.Show());
		}

		[Theory]
		[InlineData("OnClickBtnRetry", true)]
		[InlineData("OnClickBtnExit", false)]
		public void PauseRetryAndExitLeaveForTheMenu(string button, bool retry)
		{
			Enter(0);
			Play.Command("click BtnPause");
			Play.Command("click " + button);
			string screen = Wait(2f);
			Assert.Contains("scene: Menu", screen);
			// Both buttons return to the Menu scene, and only retry reopens the start popup.
			Assert.Equal(retry, screen.Contains("popup: GameStartPopup"));
		}

		[Fact]
		public void ClearingPaysRewardsSavesAndOpensTheNextStage()
		{
			Enter(0);
			// One hint item is used here so that the restart can show that item stock is saved (10
			// to 9).
			Play.Command("click BtnItemWing");
			string log = Capture(() => { ClearByGold(); StandIn.Run(4f); });
			string screen = Play.Show();
			Assert.Contains("popup: GameResultSuccessPopup", screen);
			Assert.Contains("/1/lvl", log);
			int score = GameDataManager.Instance.GameScore;
			// The expected stars are counted from the final score against the three thresholds.
			int stars = Enumerable.Range(0, 3).Count(i => score >= GameDataManager.Instance.GetStarScore(i));
			Assert.Equal(stars, GameDataManager.Instance.getStar(0));
			Assert.Equal(1, GameDataManager.Instance.PlayStage);
			// The pay is 100 gold per star on top of 1000.
			Assert.Equal(1000 + stars * 100, GameDataManager.Instance.GoldCount);
			Assert.Equal(1, GameDataManager.Instance.getTreasureCount(0));
			Play.Command("click OnClickBtnRecvPresent");
			screen = Wait(2f);
			Assert.Contains("popup: GameClearPopup", screen);
			Assert.Contains($"RankListItem(Clone)/textScore: {score}", screen);
			Assert.Equal(stars, Play.Find<GameClearPopup>().stars.Count(s => s.activeSelf));
			Play.Command("click OnClickBtnNext");
			screen = Wait(5f);
			Assert.Contains("popup: GameStartPopup", screen);
			Assert.Contains("GameStartPopup/textTitle: Stage 2", screen);

			// After the restart, the saved stage, stars, treasure and item stock must read back
			// unchanged.
			Play.Restart();
			Assert.Equal(1, GameDataManager.Instance.PlayStage);
			Assert.Equal(stars, GameDataManager.Instance.getStar(0));
			Assert.Equal(1, GameDataManager.Instance.getTreasureCount(0));
			Assert.Equal(9, GameDataManager.Instance.GetItemCnt(ItemType.Hint));
		}

		[Fact]
		public void AReplayWithMoreStarsPaysTheCoinPresentToo()
		{
			Environment.SetEnvironmentVariable("PLAYER_SEED", "1");
			// The seed is set only while Enter runs and is cleared in finally, so later tests do
			// not see it.
			try { Enter(0); }
			finally { Environment.SetEnvironmentVariable("PLAYER_SEED", null); }
			// Stage 1 becomes a replay with no stars yet; seed 1 rolls the coin present.
			GameDataManager.Instance.PlayStage = 1;
			ClearByGold();
			string screen = Wait(4f);
			Assert.Contains("presentHelp: <color=#fce95f>Coin</color> <color=red>100</color>", screen);
			// Gold includes the 100 coin present on top of 1000 and 100 per star.
			Assert.Equal(1000 + 100 + GameDataManager.Instance.getStar(0) * 100, GameDataManager.Instance.GoldCount);
		}

		[Fact]
		public void AStageWithoutATimerGetsNoTimeBonusFromAnEarlierTimedStage()
		{
			Enter(3);
			Play.Command("click BtnPause");
			Play.Command("click OnClickBtnExit");
			// Stage 0 is started from the menu after leaving timed stage 3, and the extra wait
			// lets its mission popup close.
			foreach (string line in new[] { "wait 2", "click StartGame 0", "wait 1", "click OnClickBtnOk", "click OnClickBtnStart", "wait 6" }) Play.Command(line);
			ClearByGold();
			string score = Regex.Match(Wait(4f), "GameBoardManager/labelScore: (\\d+)").Groups[1].Value;
			Play.Command("click OnClickBtnRecvPresent");
			// The line end in the text makes the score match exactly, so 200 cannot match 2000: no
			// time bonus is added.
			Assert.Contains("GameClearPopup/labelScore: " + score + "\n", Wait(2f));
		}

		[Theory]
		[InlineData("OnClickBtnRetry", "Stage 1")]
		[InlineData("OnClickBtnExit", null)]
		public void TheClearPopupRetriesOrLeaves(string button, string title)
		{
			Enter(0);
			ClearByGold();
			StandIn.Run(4f);
			Play.Command("click OnClickBtnRecvPresent");
			StandIn.Run(2f);
			Play.Command("click " + button);
			string screen = Wait(5f);
			Assert.Contains("scene: Menu", screen);
			// With no title, the searched text ends at "textTitle: ", so leaving must show no
			// start popup title at all.
			Assert.Equal(title != null, screen.Contains("GameStartPopup/textTitle: " + title));
		}

		// ---- rules ----

		[Theory]
		[InlineData(0, 100, 100)]
		[InlineData(3, 100, 300)]
		public void ScoreIsMultipliedByTheCombo(int combo, int points, int expected)
		{
			Enter(0);
			Play.Find<ComboManager>().ComboCount = combo;
			// A combo of 0 still gives the plain points, and a combo of 3 triples them.
			Assert.Equal(expected, Board.AddScore(points));
			Assert.Contains($"labelScore: {expected}", Play.Show());
		}

		[Theory]
		[InlineData(1.4f, 1)]
		[InlineData(1.6f, 0)]
		public void TheComboLastsOneAndAHalfSeconds(float seconds, int combo)
		{
			Enter(0);
			HintData hint = Hints()[0];
			Tap(Name(hint.HintIdx1), Name(hint.HintIdx2));
			// One pair sets the combo to 1. It still reads 1 at 1.4 s and drops to 0 by 1.6 s.
			Assert.Contains($"labelComboCount: {combo}", Wait(seconds));
		}

		[Fact]
		public void EveryFifthComboArmsAFreeHammer()
		{
			Enter(0);
			ComboManager combo = Play.Find<ComboManager>();
			combo.ComboCount = 4;
			HintData hint = Hints()[0];
			Tap(Name(hint.HintIdx1), Name(hint.HintIdx2));
			// A combo of 4 plus one pair makes the fifth, which arms a hammer while stock stays at
			// 5.
			Assert.True(Board.gameItem1.ItemPressed);
			Assert.Equal(5, GameDataManager.Instance.GetItemCnt(ItemType.Hammer));
		}

		[Fact]
		public void TheTimerWaitsForFlyingEffects()
		{
			Enter(3);
			// Only 0.05 s of play time is left.
			GameDataManager.Instance.PlayTime = 0.05f;
			HintData hint = Hints()[0];
			Play.Command("click BtnItemBomb");
			Tap(Name(hint.HintIdx1));
			// While the hammer effect is flying the timer is skipped, so the time-out popup waits
			// until it lands within the next two seconds.
			Assert.True(Board.isTimeSkip());
			Assert.DoesNotContain("GameLastChanceTimePopup", Play.Show());
			Assert.Contains("popup: GameLastChanceTimePopup", Wait(2f));
		}
	}
}
